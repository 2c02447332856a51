/*
 * Shared part of list item choice fields, exposing the list field itself as an IInternalListField.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalListItemChoiceFieldShared : IListItemChoiceFieldShared
{
    public IInternalListField InternalListField { get; }
}
