namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

/// <summary>
///     An extension for methods on <see cref="MeasurementFieldTypeVariant" />.
/// </summary>
public static class MeasurementFieldTypeVariantExtensions
{
    /// <summary>
    ///     Determines whether this instance is "RANGE" variant.
    /// </summary>
    /// <param name="variant">The <see cref="MeasurementFieldTypeVariant" /> variant.</param>
    /// <returns>
    ///     <see langword="true" /> if this instance is a "RANGE" variant; else, <see langword="false" />.
    /// </returns>
    public static bool IsRangeVariant(this MeasurementFieldTypeVariant variant) =>
        variant is MeasurementFieldTypeVariant.HeightInInchesRange or MeasurementFieldTypeVariant.WeightInPoundsRange;

    /// <summary>
    ///     Determines whether this instance is "HEIGHT" variant.
    /// </summary>
    /// <param name="variant">The <see cref="MeasurementFieldTypeVariant" /> variant.</param>
    /// <returns>
    ///     <see langword="true" /> if this instance is a "HEIGHT" variant; else, <see langword="false" />.
    /// </returns>
    public static bool IsHeightVariant(this MeasurementFieldTypeVariant variant) =>
        variant is MeasurementFieldTypeVariant.HeightInInchesExact or MeasurementFieldTypeVariant.HeightInInchesRange;

    /// <summary>
    ///     Determines whether this instance is "WEIGHT" variant.
    /// </summary>
    /// <param name="variant">The <see cref="MeasurementFieldTypeVariant" /> variant.</param>
    /// <returns>
    ///     <see langword="true" /> if this instance is a "WEIGHT" variant; else, <see langword="false" />.
    /// </returns>
    public static bool IsWeightVariant(this MeasurementFieldTypeVariant variant) =>
        variant is MeasurementFieldTypeVariant.WeightInPoundsExact or MeasurementFieldTypeVariant.WeightInPoundsRange;
}
