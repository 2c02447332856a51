/*
 * Maps a MessageDialogIcon value in a one-way binding to whichever object was assigned to the
 * matching property. Any input that is not a recognised icon falls back to the None object.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.App.Views.Converters;

/// <summary>
/// A converter that converts enum values of type MessageDialogIcon to the corresponding object.
/// </summary>
public class MessageDialogIconConverter : IValueConverter
{
    /// <summary>
    /// Each property holds the object returned for its icon; a property left unset makes Convert
    /// return null for that icon.
    /// </summary>
    public object? None { get; set; }
    public object? Warning { get; set; }
    public object? Error { get; set; }
    public object? Information { get; set; }
    public object? Question { get; set; }
    public object? Sync { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is MessageDialogIcon icon)
        {
            // An enum value outside the five named icons, such as a cast integer, takes the
            // discard arm and yields None.
            return icon switch
            {
                MessageDialogIcon.Warning => Warning,
                MessageDialogIcon.Error => Error,
                MessageDialogIcon.Information => Information,
                MessageDialogIcon.Question => Question,
                MessageDialogIcon.Sync => Sync,
                _ => None,
            };
        }

        // Null or a value of another type also gets None instead of an exception.
        return None;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only one-way use is supported, so a two-way binding throws here.
        throw new NotSupportedException();
    }
}
