/*
 * Primary usage options, each serialized as a camelCase string; None is declared last, so its
 * numeric value is 9 rather than 0, and an unset value reads as CcCad.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public enum PrimaryUsage
    {
        [EnumMember(Value = "ccCad")]
        CcCad,
        [EnumMember(Value = "ccRecords")]
        CcRecords,
        [EnumMember(Value = "ccSuite")]
        CcSuite,
        [EnumMember(Value = "p1Records")]
        P1Records,
        [EnumMember(Value = "p1Suite")]
        P1Suite,
        [EnumMember(Value = "ccEvidence")]
        CcEvidence,
        [EnumMember(Value = "ccEvidenceWithP1")]
        CcEvidenceWithP1,
        [EnumMember(Value = "ccEvidenceWithFlex")]
        CcEvidenceWithFlex,
        [EnumMember(Value = "ccAware")]
        CcAware,
        // Covers other use cases
        [EnumMember(Value = "none")]
        None,
    }
}
