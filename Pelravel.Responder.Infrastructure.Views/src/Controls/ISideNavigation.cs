namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes something that can be select side navigation items.
    /// </summary>
    public interface ISideNavigation
    {
        /// <summary>
        /// Called when an item is selected.
        /// </summary>
        void OnItemSelected(SideNavigationMenuItem item);

        /// <summary>
        /// Called when an item is unselected.
        /// </summary>
        void OnItemUnSelected(SideNavigationMenuItem item);
    }
}
