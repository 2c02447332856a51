/*
 * Lists validation severities; Error is member 0, so an unset severity reads as Error.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;

public enum ValidationSeverity
{
	[EnumMember(Value = "error")] Error,
	[EnumMember(Value = "incomplete")] Incomplete,
	[EnumMember(Value = "information")] Information
}
