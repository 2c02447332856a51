/*
 * Holds a code field type binding that can change, raising an event on change; Value is null when
 * nothing is bound.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Codes;

public interface IDynamicCodeBinding<out T> where T : ISharedCodeFieldTypeBinding
{
    public event EventHandler ValueChanged;
    public T? Value { get; }
}
