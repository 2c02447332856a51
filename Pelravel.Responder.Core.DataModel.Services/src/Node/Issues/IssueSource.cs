/*
 * Categories of where a validation issue came from.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public enum IssueSource
{
	UnrepresentableForType,
	FieldTypeRestriction,
	ValidationRule,
	IncompleteRequiredValue
}
