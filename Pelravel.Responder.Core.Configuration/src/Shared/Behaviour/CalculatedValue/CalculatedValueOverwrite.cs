/*
 * Lists the overwrite policies a primitive calculated value can declare; Default is member 0, so
 * an unset policy reads as Default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

public enum CalculatedValueOverwrite
{
	[EnumMember(Value = "default")] Default,
	[EnumMember(Value = "never")] Never,
	[EnumMember(Value = "always")] Always,
	[EnumMember(Value = "alwaysOnEdit")] AlwaysOnEdit
}
