/*
 * The two kinds of form section: a record section holds one record of fields, a list section a
 * list of items (the section view models and the required-incomplete message tell them apart).
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Section;

public interface IRecordSection : ISection, IRecordField
{
}

public interface IListSection : ISection, IListField
{
}
