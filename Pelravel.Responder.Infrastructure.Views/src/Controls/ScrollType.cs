namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Represents the conditions under which <see cref="SmoothScrollViewer"/> can scroll.
    /// </summary>
    internal enum ScrollType
    {
        /// <summary>
        /// Its undetermined whether or not the scroll viewer can scroll indicating that the
        /// mouse is not currently over this viewer and another viewer is being hovered.
        /// </summary>
        Undetermined,

        /// <summary>
        /// Indicates that the parent viewer of this viewer is hovered. Scrolling here
        /// will possibly update the viewports of this viewer.
        /// </summary>
        Parent,

        /// <summary>
        /// Indicates that this viewer is hovered. Scrolling here will update the viewport
        /// of this viewer.
        /// </summary>
        Child,
    }
}
