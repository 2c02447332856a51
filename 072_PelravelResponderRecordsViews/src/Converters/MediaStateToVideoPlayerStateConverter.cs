using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
namespace Pelravel.Responder.Records.Views.Converters
{
    public class MediaStateToVideoPlayerStateConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            if (value is NoteItemAudioVideoState state)
            {
                return state switch
                {
                    NoteItemAudioVideoState.Playing => VideoPlayerState.Playing,
                    NoteItemAudioVideoState.Available => VideoPlayerState.Stopped,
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
            if (value is VideoPlayerState state)
            {
                return state switch
                {
                    VideoPlayerState.Playing => NoteItemAudioVideoState.Playing,
                    VideoPlayerState.Paused => NoteItemAudioVideoState.None,
                    VideoPlayerState.Stopped => NoteItemAudioVideoState.Available,
                    _ => NoteItemAudioVideoState.None
                };
            }

            return NoteItemAudioVideoState.None;
        }
    }
}
