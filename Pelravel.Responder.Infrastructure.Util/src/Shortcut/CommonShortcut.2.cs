/*
 * Lists shortcut actions for navigation, media playback, zooming and panning.
 */
namespace Pelravel.Responder.Infrastructure.Util.Shortcut
{
    public enum CommonShortcut
    {
        /// <summary>
        /// Values number from zero by position, so inserting members renumbers later ones.
        /// </summary>
        Back,
        Close,
        PlayPause,
        SeekBackwards,
        SeekForwards,
        Mute,
        PrevMediaItem,
        NextMediaItem,
        ZoomIn,
        ZoomOut,
        ResetZoom,
        PanLeft,
        PanRight,
        PanUp,
        PanDown,
    }
}
