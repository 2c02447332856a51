/*
 * Field backed by codes from a code table, with restriction settings that limit the allowed codes,
 * plus optional categorization.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Code field.
/// </summary>
public interface ICodeField : IField
{
    /// <summary>
    /// Raised when this field's code bindings change.
    /// </summary>
    event EventHandler? CodeBindingsChanged;

	/// <summary>
	/// Gets a collection of <see cref="Code"/> objects associated with this
	/// field.
	/// </summary>
	ICollection<Code> Codes { get; }

	/// <summary>
	/// Gets the <see cref="CodeTable"/> configured for this fields.
	/// This will only be set if the property is populated by CodeTablePath in the form definition.
	/// </summary>
	CodeTable? CodeTable { get; }

	/// <summary>
	/// Get the list of /field/body/*choice/restrictions boolean operation 
	/// that performs on the restrictions
	/// </summary>
	ChoiceRestrictionOperator RestrictionOperator { get; }

	/// <summary>
	/// Gets the set of restrictions on what list field types can contain.
	/// </summary>
	ICollection<string> Restrictions { get; }

	/// <summary>
	/// Optional property name that goes with the restriction settings; it may be null.
	/// </summary>
	string? RestrictionProperty { get; }

	/// <summary>
	/// Checks a single code against this field's restriction settings.
	/// </summary>
	bool IsCodeRestricted(Code code);

	bool IsCategorized { get; }

	string? Category { get; }
}
