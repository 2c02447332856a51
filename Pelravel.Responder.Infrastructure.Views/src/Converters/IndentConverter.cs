/*
 * Base for converters that indent an element by a whole number of steps: the left margin is
 * Indent times the number of steps that the subclass works out from the bound value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public abstract class IndentConverter : IValueConverter
{
    /// <summary>
    /// The width of one indent step.
    /// </summary>
    public double Indent { get; set; }

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    protected object Convert(double indent, int multiplier) => new Thickness(indent * multiplier, 0, 0, 0);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
