namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes how the scrolling behaves.
    /// </summary>
    public enum ScrollMode
    {
        /// <summary>
        /// The scroll viewer will scroll to the top of the control.
        /// </summary>
        ScrollToTop,

        /// <summary>
        /// The scroll viewer will scroll the minimum amount so
        /// as to introduce the selected item into view.
        /// </summary>
        ScrollIntoView,
    }
}
