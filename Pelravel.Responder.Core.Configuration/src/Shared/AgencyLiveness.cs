/*
 * Lists an agency's liveness states; Live is member 0 and so is the default value.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public enum AgencyLiveness
{
	[EnumMember(Value = "live")] Live,
	[EnumMember(Value = "training")] Training,
	[EnumMember(Value = "test")] Test
}
