/*
 * Translates a note item's audio/video state into the video player's play state, and back again
 * for two-way bindings. Only Playing maps to Playing. Every other state, and any value that is not
 * a state, gives Paused.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class MediaStateToVideoPlayerStateConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // A null or differently typed value fails this pattern test and falls through to
            // Paused. Recording maps to Paused just like None does.
            if (value is NoteItemAudioVideoState state)
            {
                return state switch
                {
                    NoteItemAudioVideoState.Playing => VideoPlayerState.Playing,
                    NoteItemAudioVideoState.None => VideoPlayerState.Paused,
                    NoteItemAudioVideoState.Recording => VideoPlayerState.Paused,
                    _ => VideoPlayerState.Paused
                };
            }

            return VideoPlayerState.Paused;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            // The reverse mapping loses information. Recording becomes Paused, and Paused comes
            // back as None, so a round trip from Recording ends at None.
            if (value is VideoPlayerState state)
            {
                return state switch
                {
                    VideoPlayerState.Playing => NoteItemAudioVideoState.Playing,
                    VideoPlayerState.Paused => NoteItemAudioVideoState.None,
                    _ => NoteItemAudioVideoState.None
                };
            }

            return NoteItemAudioVideoState.None;
        }
    }
}
