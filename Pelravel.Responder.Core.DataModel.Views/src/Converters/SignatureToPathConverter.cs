using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Views.Converters;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class SignatureToPathConverter : IValueConverter
{
    /// <summary>
    ///     Converts a <see cref="SignatureValue" /> to a <see cref="PathGeometry" />.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        var geometry = new PathGeometry();

        try
        {
            if (value is SignatureValue v)
            {
                var figures = SignatureConverter.SignatureValueToFigures(v.Strokes).ToList();
                geometry.Figures = new PathFigureCollection(figures);
            }
        }
        catch (Exception)
        {
        }
        return geometry;
    }

    /// <summary>
    ///     Converting back is not supported.
    /// </summary>
    /// <param name="value">The value produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Never returns; always throws <see cref="NotSupportedException" />.</returns>
    public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
