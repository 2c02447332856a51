/*
 * Lists three permission levels: required, allowed and prohibited. The enum shares its name with
 * the linkQueriesToCadIncidentsPermission condition type.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum LinkQueriesToCadIncidentsPermission
{
	[EnumMember(Value = "required")] Required,
	[EnumMember(Value = "allowed")] Allowed,
	[EnumMember(Value = "prohibited")] Prohibited
}
