/*
 * Measurement variants: exact and range forms of height in inches and weight in pounds, plus
 * decimal. IMeasurementFieldTypeSpec.Variant uses these values.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public enum MeasurementFieldTypeVariant
{
    [EnumMember(Value = "heightInInchesExact")] HeightInInchesExact,
    [EnumMember(Value = "heightInInchesRange")] HeightInInchesRange,
    [EnumMember(Value = "weightInPoundsExact")] WeightInPoundsExact,
    [EnumMember(Value = "weightInPoundsRange")] WeightInPoundsRange,
    [EnumMember(Value = "decimal")] Decimal
}
