/*
 * Wraps a UnitsNet mass given in pounds or kilograms and prints it converted to either unit with
 * UnitsNet's default text.
 */
using System.Globalization;
using UnitsNet;

namespace Pelravel.Responder.Infrastructure.Util.Units;

public class Mass : BaseUnit<UnitsNet.Mass>
{
    #region "Overrides"

    /// <summary>
    /// The override table is empty, so GetOverride would always return null and no culture-specific
    /// text applies.
    /// </summary>
    private static readonly Dictionary<string, Formatter> _formatOverrides = new();

    #endregion

    public enum UnitType
    {
        Pounds,
        Kilograms
    }

    public Mass(double value, UnitType type) : this(value, type, null)
    {
    }

    internal Mass(double value, UnitType type, CultureInfo cultureOverride) : base(new UnitsNet.Mass(value, type.ToMassUnit()), cultureOverride)
    {
    }

    protected override Dictionary<string, Formatter> FormatOverrides => _formatOverrides;

    public string ToStringPounds()
    {
        return Value.ToUnit(UnitsNet.Units.MassUnit.Pound).ToString();
    }

    public string ToStringKilograms()
    {
        return Value.ToUnit(UnitsNet.Units.MassUnit.Kilogram).ToString();
    }
}

internal static class WeightUnitTypeExtensions
{
    public static UnitsNet.Units.MassUnit ToMassUnit(this Mass.UnitType unitType)
    {
        // Cast integers outside the two members throw ArgumentOutOfRangeException. Each member
        // maps to one UnitsNet MassUnit.
        return unitType switch
        {
            Mass.UnitType.Pounds => UnitsNet.Units.MassUnit.Pound,
            Mass.UnitType.Kilograms => UnitsNet.Units.MassUnit.Kilogram,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
