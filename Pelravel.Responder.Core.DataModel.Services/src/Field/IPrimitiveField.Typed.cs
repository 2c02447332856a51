using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// A field that can return its current value as a .NET value type object.
/// </summary>
/// <typeparam name="TValue">The value type to be returned.</typeparam>
public interface IPrimitiveField<out TValue> : IPrimitiveField,
    ISimpleValueSource<TValue>
{
	/// <summary>
	/// Checks if the field has a default value.
	/// </summary>
	/// <returns><c>true</c> if the field has a default value; othewise, retursn <c>false</c>.</returns>
	bool HasDefaultValue();
}
