/*
 * Implemented by a side navigation host to be told when its menu items are selected or unselected.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public interface ISideNavigation {
        void OnItemSelected(SideNavigationMenuItem item);
        void OnItemUnSelected(SideNavigationMenuItem item);
    }
}
