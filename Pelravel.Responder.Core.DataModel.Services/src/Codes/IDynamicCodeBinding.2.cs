/*
 * Covariant read-only binding whose Value may be null; ValueChanged tells consumers to re-read
 * Value.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Codes;

public interface IDynamicCodeBinding<out T> where T : ISharedCodeFieldTypeBinding
{
    event EventHandler ValueChanged;

    T? Value { get; }
}
