/*
 * Holds a height in inches or feet and converts between the two at twelve inches per foot.
 * Conversions return a new Height and leave this one unchanged. Any unit value outside the enum
 * makes a conversion throw. Splitting into feet and inches always works from inches, converting
 * first when the stored unit is feet.
 */
using System;
using Pelravel.Responder.App.Services.Search.Factories;

namespace Pelravel.Responder.App.Services.Search.Models;

public class Height
{
    public enum Unit
    {
        Inches,
        Feet
    }

    private const double _inchesPerFoot = 12;

    public Height(double value, Unit unit)
    {
        Value = value;
        UnitOfHeight = unit;
    }

    public double Value { get; }

    private Unit UnitOfHeight { get; }

    /// <summary>
    /// For example, 6 feet converted to inches gives a new Height of 72 inches.
    /// </summary>
    public Height ToUnit(Unit unit)
    {
        return unit switch
        {
            Unit.Inches => new Height(ToInches(), Unit.Inches),
            Unit.Feet => new Height(ToFeet(), Unit.Feet),
            _ => throw new Exception("Units not understood.")
        };
    }

    private double ToInches()
    {
        return UnitOfHeight switch
        {
            Unit.Inches => Value,
            Unit.Feet => Value * _inchesPerFoot,
            _ => throw new Exception("Units not understood.")
        };
    }

    private double ToFeet()
    {
        return UnitOfHeight switch
        {
            Unit.Inches => Value / _inchesPerFoot,
            Unit.Feet => Value,
            _ => throw new Exception("Units not understood.")
        };
    }

    /// <summary>
    /// Fractional inches are truncated. For example, 70.5 inches leaves a remainder of 10, and
    /// (70.5 - 10) / 12 ≈ 5.04 truncates to 5, giving (5, 10).
    /// </summary>
    public (int Feet, int Inches) SeparateFeetAndInches()
    {
        if (UnitOfHeight == Unit.Inches)
        {
            var inches = (int) (Value % _inchesPerFoot);
            var feet = (int) ((Value - inches) / _inchesPerFoot);
            return (feet, inches);
        }

        // Feet are converted to inches, and this method then runs once more. For example, 5.5 feet
        // becomes 66 inches and splits into (5, 6).
        return ToUnit(Unit.Inches).SeparateFeetAndInches();
    }

    /// <summary>
    /// Equality needs the same unit and an exactly equal value, so 1 foot does not equal 12 inches.
    /// </summary>
    public override bool Equals(object? other)
    {
        if (other is null || GetType() != other.GetType())
        {
            return false;
        }
        var otherHeight = (Height) other;
        return UnitOfHeight == otherHeight.UnitOfHeight && Value == otherHeight.Value;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Value, UnitOfHeight);
    }
}
