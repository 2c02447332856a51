namespace Pelravel.Responder.Infrastructure.Views.Controls.Video
{
    /// <summary>
    /// Reflects the State of the HTML video player.
    /// </summary>
    public enum HtmlVideoState
    {
        /// <summary>Indicates the player is currently paused.</summary>
        Paused,

        /// <summary>Indicates the player is currently playing.</summary>
        Playing,

        /// <summary>Indicates the player is currently buffering.</summary>
        Buffering,

        /// <summary>Indicates the player is in an error state.</summary>
        Error,
    }
}
