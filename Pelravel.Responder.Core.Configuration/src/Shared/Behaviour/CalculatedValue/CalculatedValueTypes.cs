/*
 * Models calculated values read from JSON: the "type" property names the calculation and selects
 * one of seven concrete spec classes, while CalculatedValueType lists the same names for typed
 * code.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Extensions;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue
{
    public enum CalculatedValueType
    {
        [EnumMember(Value = "ageFromDateOfBirth")]
        AgeFromDateOfBirth,

        [EnumMember(Value = "choose")]
        Choose,

        [EnumMember(Value = "condition")]
        Condition,

        [EnumMember(Value = "copy")]
        Copy,

        /// <summary>
        /// The wire string is "lookupCode", not the member name, and it matches the KnownSubType
        /// key for LookupCodeCalculatedValueSpec.
        /// </summary>
        [EnumMember(Value = "lookupCode")]
        Lookup,

        [EnumMember(Value = "offsetDays")]
        OffsetDays,

        /// <summary>
        /// Serialized as plain "toString" although the member is named ToStringCalc.
        /// </summary>
        [EnumMember(Value = "toString")]
        ToStringCalc,
    }

    /// <summary>
    /// Each of the seven enum strings has a matching entry here; a new calculation needs both a
    /// CalculatedValueType member and a KnownSubType line.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "type")]
    [JsonSubtypes.KnownSubType(typeof(AgeFromDateOfBirthCalculatedValueSpec), "ageFromDateOfBirth")]
    [JsonSubtypes.KnownSubType(typeof(ChooseCalculatedValueSpec), "choose")]
    [JsonSubtypes.KnownSubType(typeof(ConditionCalculatedValueSpec), "condition")]
    [JsonSubtypes.KnownSubType(typeof(CopyCalculatedValueSpec), "copy")]
    [JsonSubtypes.KnownSubType(typeof(LookupCodeCalculatedValueSpec), "lookupCode")]
    [JsonSubtypes.KnownSubType(typeof(OffsetDaysCalculatedValueSpec), "offsetDays")]
    [JsonSubtypes.KnownSubType(typeof(ToStringCalculatedValueSpec), "toString")]
    public interface ICalculatedValueSpec
    {
        CalculatedValueType Type { get; }
    }

    public interface IParameterSpec
    {
        string Path { get; }

        string Value { get; }
    }
}
