/*
 * Supplies menu items for copying a master entity into forms, either new creatable forms or an
 * existing one. Each item receives the navigator it uses.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IRecordsEntityFormCopyMenuItemProvider
    {
        IEnumerable<MenuItemViewModel> GetCreatableItems(MasterEntity masterEntity, EntityCopyMenuNavigator navigator);
        MenuItemViewModel GetExistingItem(MasterEntity masterEntity, EntityCopyMenuNavigator navigator);
    }
}
