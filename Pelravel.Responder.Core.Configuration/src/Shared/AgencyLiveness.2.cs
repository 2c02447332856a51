/*
 * Whether an agency is live, in training or in test, serialized as lowercase strings.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum AgencyLiveness
    {
        [EnumMember(Value = "live")]
        Live,

        [EnumMember(Value = "training")]
        Training,

        [EnumMember(Value = "test")]
        Test,
    }
}
