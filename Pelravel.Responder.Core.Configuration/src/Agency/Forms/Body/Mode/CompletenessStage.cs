/*
 * Bit flags for the issue, complete and submit stages, so one value can hold several:
 * CompleteOrSubmit is 2|4 = 6, All is 7, and None is 0.
 */
using System;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

[Flags]
public enum CompletenessStage {
    [EnumMember(Value = "none")]
    None = 0,
    [EnumMember(Value = "issue")]
    Issue = 1 << 0,
    [EnumMember(Value = "complete")]
    Complete = 1 << 1,
    [EnumMember(Value = "submit")]
    Submit = 1 << 2,
    CompleteOrSubmit = Complete | Submit,
    All = Issue | Complete | Submit,
}
