namespace Pelravel.Responder.Infrastructure.Views.Controls {
    /// <summary>
    /// The overflow behaviour of an item.
    /// </summary>
    public enum OverflowBehaviour {
        /// <summary>
        /// Show in the toolbar until there is no more space, when the item will be shown in the overflow menu.
        /// </summary>
        Primary,

        /// <summary>
        /// Show in the overflow menu until there is space in the toolbar, when it will disappear from the overflow menu and reappear in the toolbar.
        /// </summary>
        Secondary,

        /// <summary>
        /// Always show in the toolbar, and never show in the overflow menu.
        /// </summary>
        Always,

        /// <summary>
        /// Shown in toolbar until there's no more space, then doesn't appear.
        /// </summary>
        Never
    }
}
