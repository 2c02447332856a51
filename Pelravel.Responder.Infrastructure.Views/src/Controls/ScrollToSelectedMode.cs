namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Options for the <see cref="ScrollToSelected"/> control.
    /// </summary>
    public enum ScrollToSelectedMode
    {
        /// <summary>Disable the control.</summary>
        Disabled,

        /// <summary>Scroll the minimum amount so the selected item is in view.</summary>
        IntoView,

        /// <summary>Scroll the selected item to the top of the viewer.</summary>
        TopOfView,
    }
}
