/*
 * Units for real fields, matching IntegerFieldTypeUnit member for member. Inches has value zero,
 * so it is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum RealFieldTypeUnit
{
    [EnumMember(Value = "inches")] Inches,
    [EnumMember(Value = "meters")] Meters,
    [EnumMember(Value = "pounds")] Pounds,
    [EnumMember(Value = "kilograms")] Kilograms,
    [EnumMember(Value = "milesPerHour")] MilesPerHour,
    [EnumMember(Value = "kilometersPerHour")] KilometersPerHour
}
