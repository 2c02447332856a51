/*
 * Maps an incident child's load state to one of three Visibility values set on the converter, so
 * one element can be shown or hidden per state.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.Cad.ViewModels;

namespace Pelravel.Responder.Cad.Views.Converters;

public class IncidentChildStateConverter : IValueConverter
{
    /// <summary>
    /// A property left unset keeps Visibility's default, Visible, so that state shows the element
    /// until another value is assigned.
    /// </summary>
    public Visibility Loading { get; set; }
    public Visibility Empty { get; set; }
    public Visibility Populated { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CadIncidentBaseChild.ChildState state)
        {
            // An unlisted state returns null, and so does any value that is not a ChildState.
            return state switch
            {
                CadIncidentBaseChild.ChildState.NotLoaded => Loading,
                CadIncidentBaseChild.ChildState.ModelEmpty => Empty,
                CadIncidentBaseChild.ChildState.HasChildren => Populated,
                _ => null
            };
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
