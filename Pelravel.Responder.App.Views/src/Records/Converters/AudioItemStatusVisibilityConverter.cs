/*
 * Returns Visible only when the bound audio/video note state equals the state given as the
 * converter parameter. This lets several elements bound to the same value each appear for a single
 * state.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    internal class AudioItemStatusVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // All three checks must pass, and any failure falls through to Collapsed. That covers
            // a null or non-state value, a parameter that is not a NoteItemAudioVideoState (such
            // as a plain string written in XAML), or a different state.
            if (value is NoteItemAudioVideoState state)
                if (parameter is NoteItemAudioVideoState onState)
                    if (state == onState)
                        return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
