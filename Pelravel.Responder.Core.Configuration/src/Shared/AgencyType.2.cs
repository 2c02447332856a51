/*
 * Classifies an agency as unknown, customer, demo or sandbox; Unknown is declared first and so is
 * the zero default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum AgencyType
    {
        [EnumMember(Value = "unknown")]
        Unknown,

        [EnumMember(Value = "customer")]
        Customer,

        [EnumMember(Value = "demo")]
        Demo,

        [EnumMember(Value = "sandbox")]
        Sandbox,
    }
}
