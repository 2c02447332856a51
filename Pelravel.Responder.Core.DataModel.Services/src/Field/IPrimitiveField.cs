/*
 * Base for fields that hold one value and convert it to and from text: an edit string for text
 * editors, a plain display string, a richer display object, and setting the value from edited
 * input. Typed access to the value lives in the generic IPrimitiveField<TValue> that extends this
 * interface.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Primitive field.
/// </summary>
public interface IPrimitiveField : IField
{
	/// <summary>
	/// Generate a string representation of this value suitable for displaying in a text editor.
	/// </summary>
	/// <returns>The edit string for the value.</returns>
	string ToEditString();

	/// <summary>
	/// Generates a <see cref="FieldDisplayValue"/> for this field.
	/// </summary>
	/// <returns>The <see cref="FieldDisplayValue"/> for this field.</returns>
	FieldDisplayValue ToFieldDisplayValue();

	/// <summary>
	/// Plain display text, separate from both the edit string and the FieldDisplayValue object.
	/// </summary>
	string ToDisplayValue();

	/// <summary>
	/// Set the value of this object from a string representation, such as from a text editor.
	/// </summary>
	/// <param name="value">The value to set.</param>
	/// <returns>True if the value is successfully set; false otherwise.</returns>
	/// <remarks>
	/// This will use the template associated with the element from the status model,
	/// so values that miss-match the template will not immediately throw exceptions.
	/// Rather, once the element is validated, the value's <see cref="NodeCompleteStatus"/>
	/// will be updated to reflect the issue that was detected.
	/// </remarks>
	bool SetValueFromEdit( object? value );
}
