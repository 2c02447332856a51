/*
 * Picks one of six icon objects for a MessageDialogIcon, with the icons supplied from outside
 * through settable properties, for example where the converter is declared in XAML. Convert only
 * reads these properties, so an icon that was never set comes back as null. ConvertBack always
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.App.Views.Global.Converters;

public class MessageDialogIconConverter : IValueConverter
{
    /// <summary>
    /// Fallback icon, returned for null, for values that are not a MessageDialogIcon, and for any
    /// enum value not matched in the switch below.
    /// </summary>
    public object? None { get; set; }
    public object? Warning { get; set; }
    public object? Error { get; set; }
    public object? Information { get; set; }
    public object? Question { get; set; }
    public object? Sync { get; set; }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is MessageDialogIcon mDialogIcon)
        {
            // There is no default branch: unmatched values drop out of the switch and reach the
            // None return at the end.
            switch (mDialogIcon)
            {
                case MessageDialogIcon.Warning:
                    return Warning;
                case MessageDialogIcon.Error:
                    return Error;
                case MessageDialogIcon.Information:
                    return Information;
                case MessageDialogIcon.Question:
                    return Question;
                case MessageDialogIcon.Sync:
                    return Sync;
            }
        }

        return None;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
