namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

/// <summary>
///     A field consisting of a single type. This interface is used to provide the display value for the field.
/// </summary>
public interface IPrimitiveField : IField
{
    string ToEditString();
    FieldDisplayValue? ToFieldDisplayValue();
    string? ToDisplayValue();

    bool SetValueFromEdit(object? value);
}

/// <summary>
///     A field that holds a value.
/// </summary>
/// <typeparam name="TValue">The value type to represent.</typeparam>
public interface IPrimitiveField<out TValue> : IPrimitiveField, ISimpleValueSource<TValue>
{
    bool HasDefaultValue();
}
