/*
 * Exposes, as one provider, the set of create-menu items supplied through its constructor.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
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
