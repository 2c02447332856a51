/*
 * Declares the root of all calculated values and lets JsonSubtypes pick one of eight concrete
 * classes from the object's "type" string; for example, "sum" produces a SumCalculatedValueSpec.
 * Type is a CalculatedValueType, whose strings must be kept identical to the list registered here,
 * so adding a calculation means changing both.
 */
using JsonSubTypes;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(AgeFromDateOfBirthCalculatedValueSpec), "ageFromDateOfBirth")]
[JsonSubtypes.KnownSubType(typeof(ChooseCalculatedValueSpec), "choose")]
[JsonSubtypes.KnownSubType(typeof(ConditionCalculatedValueSpec), "condition")]
[JsonSubtypes.KnownSubType(typeof(CopyCalculatedValueSpec), "copy")]
[JsonSubtypes.KnownSubType(typeof(LookupCodeCalculatedValueSpec), "lookupCode")]
[JsonSubtypes.KnownSubType(typeof(OffsetDaysCalculatedValueSpec), "offsetDays")]
[JsonSubtypes.KnownSubType(typeof(ToStringCalculatedValueSpec), "toString")]
[JsonSubtypes.KnownSubType(typeof(SumCalculatedValueSpec), "sum")]
public interface ICalculatedValueSpec
{
	/// <summary>
	/// Type is typed by the enum whose eight strings equal the discriminator values above.
	/// </summary>
	CalculatedValueType Type { get; }
}
