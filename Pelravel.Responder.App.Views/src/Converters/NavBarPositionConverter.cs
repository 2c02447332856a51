/*
 * Maps a NavBarPosition value in a one-way binding to the object assigned to its Right, Left or
 * Top property. Unlike MessageDialogIconConverter, it throws on any other input instead of falling
 * back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.App.Views.Converters;

/// <summary>
/// A converter that converts enum values of type NavBarPosition to the corresponding object.
/// </summary>
public class NavBarPositionConverter : IValueConverter
{
    public object Right { get; set; }
    public object Left { get; set; }
    public object Top { get; set; }
    
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is NavBarPosition position)
        {
            // An enum value outside the three named positions, for example a cast integer, throws
            // ArgumentOutOfRangeException.
            return position switch
            {
                NavBarPosition.Right => Right,
                NavBarPosition.Left => Left,
                NavBarPosition.Top => Top,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        // Null or a value of another type also throws, so the bound source must always be a
        // NavBarPosition.
        throw new ArgumentOutOfRangeException();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
