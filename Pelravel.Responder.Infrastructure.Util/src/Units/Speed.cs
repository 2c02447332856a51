/*
 * Wraps a UnitsNet speed given in miles or kilometers per hour and prints it converted to either
 * unit with UnitsNet's default text.
 */
using UnitsNet;

namespace Pelravel.Responder.Infrastructure.Util.Units;

public class Speed : BaseUnit<UnitsNet.Speed>
{
    #region "Overrides"

    private static readonly Dictionary<string, Formatter> _formatOverrides = new();

    #endregion

    public enum UnitType
    {
        MilesPerHour,
        KilometersPerHour
    }

    /// <summary>
    /// No culture override is passed, so the base falls back to the current culture, and no
    /// constructor here accepts one.
    /// </summary>
    public Speed(double value, UnitType unitType) : base(new UnitsNet.Speed(value, unitType.ToSpeedUnit()), null)
    {
    }

    protected override Dictionary<string, Formatter> FormatOverrides => _formatOverrides;

    public string ToStringMph()
    {
        return Value.ToUnit(UnitsNet.Units.SpeedUnit.MilePerHour).ToString();
    }

    public string ToStringKph()
    {
        return Value.ToUnit(UnitsNet.Units.SpeedUnit.KilometerPerHour).ToString();
    }
}

internal static class SpeedUnitTypeExtensions
{
    public static UnitsNet.Units.SpeedUnit ToSpeedUnit(this Speed.UnitType unitType)
    {
        // Each member maps to its UnitsNet SpeedUnit, and any other value throws
        // ArgumentOutOfRangeException.
        return unitType switch
        {
            Speed.UnitType.MilesPerHour => UnitsNet.Units.SpeedUnit.MilePerHour,
            Speed.UnitType.KilometersPerHour => UnitsNet.Units.SpeedUnit.KilometerPerHour,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
