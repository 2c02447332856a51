/*
 * Turns a RealFieldTypeUnit into the UnitsNet abbreviation for the matching length, mass or speed
 * unit, to be shown as a suffix. Text is localized with the thread's current culture rather than
 * the binding's culture argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using UnitsNet;
using UnitsNet.Units;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class RealFieldUnitSuffixConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A value that is not a unit, including null, makes the converter return null.
        if (value is RealFieldTypeUnit)
        {
            var typeUnit = (RealFieldTypeUnit)value;
            // An enum value with no case here, such as an undefined cast value, throws
            // ArgumentOutOfRangeException instead of returning text.
            return typeUnit switch
            {
                RealFieldTypeUnit.Inches => Length.GetAbbreviation(LengthUnit.Inch, CultureInfo.CurrentCulture),
                RealFieldTypeUnit.Meters => Length.GetAbbreviation(LengthUnit.Meter, CultureInfo.CurrentCulture),
                RealFieldTypeUnit.Pounds => Mass.GetAbbreviation(MassUnit.Pound, CultureInfo.CurrentCulture),
                RealFieldTypeUnit.Kilograms => Mass.GetAbbreviation(MassUnit.Kilogram, CultureInfo.CurrentCulture),
                RealFieldTypeUnit.MilesPerHour => Speed.GetAbbreviation(SpeedUnit.MilePerHour, CultureInfo.CurrentCulture),
                RealFieldTypeUnit.KilometersPerHour => Speed.GetAbbreviation(SpeedUnit.KilometerPerHour, CultureInfo.CurrentCulture),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
