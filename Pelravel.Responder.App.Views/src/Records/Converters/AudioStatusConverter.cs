/*
 * Turns a count and an audio/video note state from a multi-binding into one status string. Idle
 * states show the count through CountStringFormat, while recording and playing show the fixed
 * labels. The three text properties supply all the wording; the converter contributes none of its
 * own.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class AudioStatusConverter : IMultiValueConverter
    {
        /// <summary>
        /// This is a composite format with the count at index 0. For example, "{0} clips" with a
        /// count of 3 gives "3 clips".
        /// </summary>
        public string CountStringFormat { get; set; }
        public string PlayingLabel { get; set; }
        public string RecordingLabel { get; set; }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be the int count and values[1] the state. Fewer than two values, or
            // values of other types (such as DependencyProperty.UnsetValue while bindings
            // resolve), fall through to an empty string.
            if (values.Length >= 2)
            {
                var countValue = values[0];
                var stateValue = values[1];
                if (countValue is int count && stateValue is NoteItemAudioVideoState state)
                    switch (state)
                    {
                        // Initialized and WaitingPermission share the count text, so waiting for
                        // permission looks the same as idle.
                        case NoteItemAudioVideoState.None:
                        case NoteItemAudioVideoState.Downloading:
                            return string.Format(CountStringFormat, count);
                        case NoteItemAudioVideoState.Recording:
                            return RecordingLabel;
                        case NoteItemAudioVideoState.Playing:
                            return PlayingLabel;
                        // Any state not listed throws instead of yielding text, so every new state
                        // value needs its own case here.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture) => throw new NotSupportedException();
    }
}
