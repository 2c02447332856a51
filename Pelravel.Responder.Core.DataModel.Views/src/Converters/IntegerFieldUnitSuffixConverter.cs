using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using UnitsNet;
using UnitsNet.Units;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

/// <summary>
/// A converter that turns provides the suffix of the selected <see cref="IntegerFieldTypeUnit" />.
/// </summary>
/// <remarks>
/// This converter is used to append a suffix to an integer field. This converter is used in XAML.
/// </remarks>
public class IntegerFieldUnitSuffixConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is IntegerFieldTypeUnit unit
            ? unit switch
            {
                IntegerFieldTypeUnit.Inches => Length.GetAbbreviation(LengthUnit.Inch, CultureInfo.CurrentCulture),
                IntegerFieldTypeUnit.Meters => Length.GetAbbreviation(
                    LengthUnit.Meter,
                    CultureInfo.CurrentCulture),
                IntegerFieldTypeUnit.Pounds => Mass.GetAbbreviation(MassUnit.Pound, CultureInfo.CurrentCulture),
                IntegerFieldTypeUnit.Kilograms => Mass.GetAbbreviation(MassUnit.Kilogram, CultureInfo.CurrentCulture),
                IntegerFieldTypeUnit.MilesPerHour => Speed.GetAbbreviation(
                    SpeedUnit.MilePerHour,
                    CultureInfo.CurrentCulture),
                IntegerFieldTypeUnit.KilometersPerHour => Speed.GetAbbreviation(
                    SpeedUnit.KilometerPerHour,
                    CultureInfo.CurrentCulture),
                _ => throw new ArgumentOutOfRangeException(),
            }
            : null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
