/*
 * Supplies list-item choices, the optional list field behind them, and an event raised when the
 * choices change.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IListItemChoiceFieldShared
{
    event EventHandler ListItemChoicesChanged;
    IEnumerable<IListItemChoiceValue>? ListItemChoices { get; }
    IListField? ListField { get; }
}
