namespace Pelravel.Responder.Infrastructure.Util.Shortcut;

/// <summary>
/// Enumeration representing a curated list of common keyboard shortcut actions.
/// </summary>
/// <remarks>
/// This enum provides a standardized set of commands that can be checked against incoming
/// keyboard events to trigger specific application behaviors such as navigation (Back, Close)
/// or media controls (Play/Pause, Seek).
/// </remarks>
public enum CommonShortcut
{
    /// <summary>
    /// Represents the Back shortcut.
    /// Typically used to navigate to the previous view or page.
    /// </summary>
    Back,

    /// <summary>
    /// Represents the Close shortcut.
    /// Often used to close dialogs, flyouts, or exit full-screen modes.
    /// </summary>
    Close,

    /// <summary>
    /// Represents the Play/Pause shortcut.
    /// Toggles the playback state of the current media player.
    /// </summary>
    PlayPause,

    /// <summary>
    /// Represents the Seek Backwards shortcut.
    /// Typically moves the playback position backward by a small increment.
    /// </summary>
    SeekBackwards,

    /// <summary>
    /// Represents the Seek Forwards shortcut.
    /// Typically moves the playback position forward by a small increment.
    /// </summary>
    SeekForwards,

    /// <summary>
    /// Represents the Mute shortcut.
    /// Toggles the audio muting state.
    /// </summary>
    Mute,

    /// <summary>
    /// Represents the Previous Media Item shortcut.
    /// Skips to the previous item in the playlist.
    /// </summary>
    PrevMediaItem,

    /// <summary>
    /// Represents the Next Media Item shortcut.
    /// Skips to the next item in the playlist.
    /// </summary>
    NextMediaItem,

    /// <summary>
    /// Represents the Zoom In shortcut.
    /// Increases the zoom level of the content view.
    /// </summary>
    ZoomIn,

    /// <summary>
    /// Represents the Zoom Out shortcut.
    /// Decreases the zoom level of the content view.
    /// </summary>
    ZoomOut,

    /// <summary>
    /// Represents the Reset Zoom shortcut.
    /// Resets the zoom level.
    /// </summary>
    ResetZoom,

    /// <summary>
    /// Represents the Pan Left shortcut.
    /// Moves the view horizontally to the left.
    /// </summary>
    PanLeft,

    /// <summary>
    /// Represents the Pan Right shortcut.
    /// Moves the view horizontally to the right.
    /// </summary>
    PanRight,

    /// <summary>
    /// Represents the Pan Up shortcut.
    /// Moves the view vertically up.
    /// </summary>
    PanUp,

    /// <summary>
    /// Represents the Pan Down shortcut.
    /// Moves the view vertically down.
    /// </summary>
    PanDown
}
