/*
 * Lists agency types; Unknown is member 0, so an unset value reads as Unknown rather than as any
 * real type.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public enum AgencyType
{
	[EnumMember(Value = "unknown")] Unknown,
	[EnumMember(Value = "customer")] Customer,
	[EnumMember(Value = "demo")] Demo,
	[EnumMember(Value = "sandbox")] Sandbox
}
