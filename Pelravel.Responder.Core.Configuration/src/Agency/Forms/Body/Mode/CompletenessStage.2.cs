/*
 * Bit flags for form completeness stages, so several stages can be combined with bitwise OR.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

using System;
using System.Runtime.Serialization;

[Flags]
public enum CompletenessStage
{
    [EnumMember(Value = "none")]
    None = 0,

    [EnumMember(Value = "issue")]
    Issue = 1,

    [EnumMember(Value = "complete")]
    Complete = 1 << 1,

    [EnumMember(Value = "submit")]
    Submit = 1 << 2,

    /// <summary>
    /// All is 7 (1 | 2 | 4) and has no EnumMember name. None is 0, so HasFlag(None) is always true.
    /// </summary>
    All = Issue | Complete | Submit
}
