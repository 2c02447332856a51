/*
 * The internal contracts of a form's sections, as ISectionFactory makes them: a section is a record
 * section (a record field) or a list section (a list field).
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;

public interface IInternalSection : ISection, IInternalField
{
}

public interface IInternalRecordSection : IInternalSection, IRecordSection, IInternalCompositeField
{
}

public interface IInternalListSection : IInternalSection, IListSection, IInternalListField
{
}
