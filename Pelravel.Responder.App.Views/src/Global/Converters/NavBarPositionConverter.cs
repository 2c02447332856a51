/*
 * Maps a NavBarPosition to one of three objects set on the Right, Left and Top properties, so a
 * single binding can choose layout values per position. Unlike the other converters it has no
 * fallback: null, a value of another type or an unlisted enum value throws
 * ArgumentOutOfRangeException. ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.App.Views.Global.Converters;

public class NavBarPositionConverter : IValueConverter
{
    public object? Right { get; set; }
    public object? Left { get; set; }
    public object? Top { get; set; }
    
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null fails this type test too, so a binding whose source has no value yet reaches the
        // throw at the end.
        if (value is NavBarPosition navBarPosition)
        {
            switch (navBarPosition)
            {
                case NavBarPosition.Right:
                    return Right;
                case NavBarPosition.Left:
                    return Left;
                case NavBarPosition.Top:
                    return Top;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        throw new ArgumentOutOfRangeException();
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
