/*
 * Turns a form action display type into a button Style found by resource key. A subclass supplies
 * the key for each type through GetResourceName. Convert normalises the input, asks the subclass
 * for the key, then resolves it with ResourceHelper. If the lookup fails, it returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Views.Converters;

public abstract class BaseDisplayTypeToButtonStyleConverter : IValueConverter
{
    /// <summary>
    /// Subclasses map each display type to a resource key. Throwing here for an undefined type ends
    /// the conversion.
    /// </summary>
    protected abstract string GetResourceName(FormActionDisplayType displayType);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-display-type value is treated as Secondary, so the binding still gets the
        // secondary style rather than nothing.
        var displayType
            = value is FormActionDisplayType type
                ? type
                : FormActionDisplayType.Secondary;

        string resourceName = GetResourceName(displayType);

        return FindDetailBarStyle(resourceName);
    }

    public object ConvertBack(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A null result leaves the target's Style unset, and the element keeps its default look.
    /// </summary>
    private static Style FindDetailBarStyle(string resourceName)
    {
        if (!ResourceHelper.TryFindResourceValue(resourceName, out Style? style))
        {
            return null;
        }

        return style;
    }
}
