/*
 * Maps Windows playback states onto the app's AudioPlayerState one to one. Any value outside the
 * five listed throws ArgumentOutOfRangeException, and the attribute silences the analyzer warning
 * about that throwing default arm.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Windows.Media.Playback;
using Pelravel.Responder.Core.Media.Presentation.Audio;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Audio
{
    public static class AudioPlayerExtensions
    {
        [SuppressMessage("ReSharper", "SwitchExpressionHandlesSomeKnownEnumValuesWithExceptionInDefault")]
        public static AudioPlayerState ToAudioPlayerState(this MediaPlaybackState mediaPlaybackState)
        {
            // AudioPlayer.State calls this on every read, so an unmapped state would throw both
            // there and in its state-changed handler.
            return mediaPlaybackState switch
            {
                MediaPlaybackState.None => AudioPlayerState.None,
                MediaPlaybackState.Opening => AudioPlayerState.Opening,
                MediaPlaybackState.Buffering => AudioPlayerState.Buffering,
                MediaPlaybackState.Playing => AudioPlayerState.Playing,
                MediaPlaybackState.Paused => AudioPlayerState.Paused,
                _ => throw new ArgumentOutOfRangeException(nameof(mediaPlaybackState), mediaPlaybackState, null)
            };
        }   
    }
}
