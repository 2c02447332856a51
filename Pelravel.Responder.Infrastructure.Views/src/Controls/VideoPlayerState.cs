namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Enumerates the primary player state indicating the overall engine state for the underlying media player.
    /// </summary>
    public enum VideoPlayerState
    {
        /// <summary>Indicates the media player is playing video.</summary>
        Playing = 0,

        /// <summary>Indicates the media player is paused during a video.</summary>
        Paused = 1,

        /// <summary>Indicates the media player is buffering a video file.</summary>
        Buffering = 2
    }
}
