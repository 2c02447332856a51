/*
 * Enumerates the four origins an IIssue reports through its Source property. As a plain enum, the
 * first member has the value zero and is the default.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Implementation.Type;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public enum IssueSource
{
	UnrepresentableForType,
	FieldTypeRestriction,
	ValidationRule,
	IncompleteRequiredValue
}
