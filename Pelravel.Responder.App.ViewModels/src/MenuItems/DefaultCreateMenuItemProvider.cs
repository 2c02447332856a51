/*
 * Supplies the create-menu entries injected at construction; MainNavigationCreateMenuItem merges
 * the entries of all such providers.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class DefaultCreateMenuItemProvider : ICreateMenuItemProvider
    {
        public DefaultCreateMenuItemProvider(IEnumerable<CreateMenuItem> createMenuItems)
        {
            CreateMenuItems = createMenuItems;
        }

        public IEnumerable<CreateMenuItem> CreateMenuItems { get; }
    }
}
