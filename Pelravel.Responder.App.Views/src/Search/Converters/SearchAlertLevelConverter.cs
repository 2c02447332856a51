/*
 * Maps a SearchAlertLevel to one of three display objects held in the None, High and Low
 * properties, for one-way bindings. Whoever creates the converter sets these properties, and any
 * left unset makes the matching outcome null. Input that is not a SearchAlertLevel falls back to
 * None.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Views.Search.Converters;

/// <summary>
/// Converter that converts a search alert level into a value.
/// </summary>
[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
public class SearchAlertLevelConverter : IValueConverter
{
    /// <summary>
    /// Gets or sets the value used when there is no alert.
    /// </summary>
    public object None { get; set; }

    /// <summary>
    /// Gets or sets the value used when the alert level is high.
    /// </summary>
    public object High { get; set; }

    /// <summary>
    /// Gets or sets the value used when the alert level is low.
    /// </summary>
    public object Low { get; set; }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The type pattern rejects null and values of any other type, including a plain boxed int.
        if (value is SearchAlertLevel result)
        {
            // High and Low get their own outputs. None and any undefined numeric value return None,
            // so a new enum member shows as None until a case is added.
            return
                result switch
                {
                    SearchAlertLevel.None => None,
                    SearchAlertLevel.High => High,
                    SearchAlertLevel.Low => Low,
                    _ => None
                };
        }

        // Non-matching input gets the same result as no alert, not null.
        return None;
    }

    /// <summary>
    /// Converts a value in the opposite direction.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Nothing</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way only; a binding that writes back throws here.
        throw new NotSupportedException();
    }
}
