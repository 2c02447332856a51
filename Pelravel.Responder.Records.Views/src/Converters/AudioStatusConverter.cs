/*
 * Builds a status text for a note item from two multi-binding inputs: an item count and the
 * audio/video state. While the item is idle or available it formats the count. While it is
 * recording or playing it shows a fixed label instead.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.Views.Converters
{
    public class AudioStatusConverter : IMultiValueConverter
    {
        public string CountStringFormat { get; set; }

        public string PlayingLabel { get; set; }

        public string RecordingLabel { get; set; }

        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // The order matters: values[0] must be a boxed int and values[1] a state. Fewer
            // values, or values of another type (such as DependencyProperty.UnsetValue while
            // bindings are still resolving), give an empty string.
            if (values.Length >= 2
                && values[0] is int count
                && values[1] is NoteItemAudioVideoState state)
            {
                switch (state)
                {
                    case NoteItemAudioVideoState.None:
                    case NoteItemAudioVideoState.Available:
                        // With CountStringFormat "{0} notes" and a count of 3, this returns "3
                        // notes". The format string must be set before an idle or available state
                        // arrives, because string.Format throws on a null format.
                        return string.Format(CountStringFormat,
                                             count);
                    case NoteItemAudioVideoState.Recording:
                        return RecordingLabel;
                    case NoteItemAudioVideoState.Playing:
                        return PlayingLabel;
                    default:
                        // An undefined state value throws here, although a missing or mistyped
                        // value returns an empty string.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
