/*
 * Shows an element only while the bound audio/video state equals the state given as
 * ConverterParameter. A mismatch, a missing parameter or a value of another type all collapse it,
 * which also frees its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.Views.Converters
{
    internal class AudioItemStatusVisibilityConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // The parameter must arrive as a typed enum value, for example through x:Static. A
            // plain string parameter such as "Playing" never passes this type test, so the element
            // stays collapsed.
            if (value is NoteItemAudioVideoState state
                && parameter is NoteItemAudioVideoState check
                && state == check)

            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
