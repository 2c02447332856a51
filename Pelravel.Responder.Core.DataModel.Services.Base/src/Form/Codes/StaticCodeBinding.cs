/*
 * A fixed code binding: Value is init-only, so it can't change after construction, and the class
 * never raises ValueChanged.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
public class StaticCodeBinding<T>(T value) : IDynamicCodeBinding<T>
where T : ISharedCodeFieldTypeBinding {

    public T Value { get; init; } = value;

    public event EventHandler? ValueChanged;
}
