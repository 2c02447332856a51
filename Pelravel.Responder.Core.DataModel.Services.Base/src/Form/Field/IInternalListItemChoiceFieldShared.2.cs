/*
 * Extends the shared list-item choice with access to the internal list field.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListItemChoiceFieldShared : IListItemChoiceFieldShared
{
    IInternalListField InternalListField { get; }
}
