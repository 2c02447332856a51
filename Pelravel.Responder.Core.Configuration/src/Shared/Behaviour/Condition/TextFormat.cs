/*
 * Lists the recognised text formats; email is the only one, and so it is also the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

public enum TextFormat
{
	[EnumMember(Value = "email")] Email
}
