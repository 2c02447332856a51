/*
 * Lists the thirteen feature flags, each with the camel-case JSON string its EnumMember attribute
 * gives it, for example "ccRms" for CcRms.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

/// <summary>
/// Aware is member 0 and so is the default value. Adding a flag anywhere but the end shifts the
/// integer values of the flags after it.
/// </summary>
public enum FeatureFlag
{
	[EnumMember(Value = "aware")] Aware,
	[EnumMember(Value = "biometricUnlock")] BiometricUnlock,
	[EnumMember(Value = "cad")] Cad,
	[EnumMember(Value = "ccRms")] CcRms,
	[EnumMember(Value = "commonQuery")] CommonQuery,
	[EnumMember(Value = "evidenceStub")] EvidenceStub,
	[EnumMember(Value = "flexRms")] FlexRms,
	[EnumMember(Value = "importMedia")] ImportMedia,
	[EnumMember(Value = "notes")] Notes,
	[EnumMember(Value = "p1Rms")] P1Rms,
	[EnumMember(Value = "recordsSearch")] RecordsSearch,
	[EnumMember(Value = "timelineForms")] TimelineForms,
	[EnumMember(Value = "cadProvisioningRequired")] CadProvisioningRequired
}
