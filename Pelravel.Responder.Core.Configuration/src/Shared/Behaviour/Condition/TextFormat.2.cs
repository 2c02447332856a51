/*
 * Email is the sole text format, serialized as "email".
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition
{
    public enum TextFormat
    {
        [EnumMember(Value = "email")]
        Email,
    }
}
