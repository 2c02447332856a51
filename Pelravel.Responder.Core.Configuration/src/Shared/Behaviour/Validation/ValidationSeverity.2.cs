/*
 * Severity of a validation result, from error through incomplete to information; Error is declared
 * first and so is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation
{
    public enum ValidationSeverity
    {
        [EnumMember(Value = "error")]
        Error,

        [EnumMember(Value = "incomplete")]
        Incomplete,

        [EnumMember(Value = "information")]
        Information,
    }
}
