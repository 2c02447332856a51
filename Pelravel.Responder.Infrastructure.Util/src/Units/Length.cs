/*
 * Wraps a UnitsNet length given in meters or inches and renders it as meters, centimeters, or feet
 * and inches. Centimeter text goes through a culture-keyed table that holds en-GB formatters only.
 * Other cultures, and all meter requests, fall back to UnitsNet's own text.
 */
using System.Globalization;
using UnitsNet;

namespace Pelravel.Responder.Infrastructure.Util.Units;

public class Length : BaseUnit<UnitsNet.Length>
{
    #region "Overrides"

    private static readonly string s_meters = "m";

    private static readonly string s_centimeters = "cm";

    // en-GB. Values are: "{0} metres and {1} centimetres
    private static readonly string s_metersCentimeters = "mcm";

    private static readonly string s_engb_metersAndCentimeters = s_enGbCulture + s_keySeparator + s_metersCentimeters;

    private static readonly string s_engb_centimeters = s_enGbCulture + s_keySeparator + s_centimeters;

    private static readonly Dictionary<string, Formatter> _formatOverrides = new()
    {
        { s_engb_metersAndCentimeters, MetersCentimetersFormatterEnGb },
        { s_engb_centimeters, CentimetersFormatterEnGb }
    };

    #endregion

    public enum UnitType
    {
        Meters,
        Inches
    }

    public Length(double value, UnitType type) : this(value, type, null)
    {
    }

    internal Length(double value, UnitType type, CultureInfo cultureOverride) : base(new UnitsNet.Length(value, type.ToLengthUnit()), cultureOverride)
    {
    }

    protected override Dictionary<string, Formatter> FormatOverrides => _formatOverrides;

    public string ToStringFeetAndInches()
    {
        // Feet and inches are formatted without an explicit culture, so the inches follow the
        // thread's current culture rather than any override.
        return FeetInchesFormatter(Value);
    }

    public string ToStringMeters()
    {
        // No formatter is keyed on the meters code, so this always returns the UnitsNet default.
        return GetOverride(s_meters) ?? MeterDefault();
    }

    public string ToStringCentimeters()
    {
        return GetOverride(s_centimeters) ?? CentiMeterDefault();
    }

    private static string FeetInchesFormatter(UnitsNet.Length length)
    {
        return string.Format(Properties.Resources.Units_FeetAndInches,
            length.FeetInches.Feet, length.FeetInches.Inches.ToString(DecimalPlaces(length.FeetInches.Inches)));
    }

    private static string MetersCentimetersFormatterEnGb(UnitsNet.Length length, CultureInfo cultureInfo)
    {
        //Standard styles:  https://www.stylemanual.gov.au/grammar-punctuation-and-conventions/numbers-and-measurements/units-measurement-and-currency
        double meters = Math.Floor(length.Meters);
        // Whole meters come from Floor and the remainder from centimeters modulo 100. For example,
        // 2.5 m gives 2 and 250 % 100 = 50.
        double centimeters = length.Centimeters % 100;
        return string.Format(Properties.Resources.Units_MetersAndCentimeters, meters, centimeters.ToString(DecimalPlaces(centimeters), cultureInfo));
    }

    private static string CentimetersFormatterEnGb(UnitsNet.Length length, CultureInfo cultureInfo)
    {
        return string.Format(Properties.Resources.Units_Centimeters,
            length.Centimeters.ToString(DecimalPlaces(length.Centimeters), cultureInfo));
    }

    /// <summary>
    /// Whole values print with no decimals and others with two, so 2.0 gives 2 and 2.5 gives 2.50.
    /// </summary>
    private static string DecimalPlaces(double value) => value % 1 != 0 ? "F2" : "F0";

    private string MeterDefault()
    {
        // UnitsNet's ToString receives no culture from this class, so neither CurrentCulture nor
        // the override applies here.
        return Value.ToUnit(UnitsNet.Units.LengthUnit.Meter).ToString();
    }

    private string CentiMeterDefault()
    {
        return Value.ToUnit(UnitsNet.Units.LengthUnit.Centimeter).ToString();
    }
}

internal static class LengthUnitTypeExtensions
{
    public static UnitsNet.Units.LengthUnit ToLengthUnit(this Length.UnitType unitType)
    {
        // Values outside the two enum members, such as a cast integer, throw
        // ArgumentOutOfRangeException.
        return unitType switch
        {
            Length.UnitType.Meters => UnitsNet.Units.LengthUnit.Meter,
            Length.UnitType.Inches => UnitsNet.Units.LengthUnit.Inch,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
