/*
 * Maps a child view model's ChildState to one of three objects set in markup: Loading, Empty or
 * Populated. A value that is not a ChildState, and any ChildState outside those three members,
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;

namespace Pelravel.Responder.App.Views.Cad.Converters;

public class IncidentChildStateConverter : IValueConverter
{
    public object Loading { get; set; }
    public object Empty { get; set; }
    public object Populated { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is ChildState state)
        {
            return state switch
            {
                ChildState.Loading => Loading,
                ChildState.Empty => Empty,
                ChildState.Populated => Populated,
                _ => null
            };
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way only; ConvertBack always throws.
        throw new NotSupportedException();
    }
}
