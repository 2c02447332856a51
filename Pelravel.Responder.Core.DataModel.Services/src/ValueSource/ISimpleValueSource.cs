namespace Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

/// <summary>
/// Interface for a value source marked for immediate use.
/// </summary>
/// <typeparam name="TValue">The contained value type.</typeparam>
/// <remarks>
/// This interface represents a value source that <em>is not</em> lazy, so its value
/// source will be populated and may throw instantiation issues immediately.  No exceptions
/// will be thrown by accessing the contained data.
/// </remarks>
public interface ISimpleValueSource<out TValue>
{
	/// <summary>
	/// Gets the value for this source.
	/// </summary>
	TValue Value { get; }
}
