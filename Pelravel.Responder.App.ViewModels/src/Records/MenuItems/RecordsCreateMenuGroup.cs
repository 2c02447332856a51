/*
 * Create-menu group for report forms, using a fixed icon name and the localized reports label.
 */
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class RecordsCreateMenuGroup : CreateMenuItemGroup
{
    private const string GroupIcon = "IconCitation";
    
    public RecordsCreateMenuGroup() : base(GroupIcon, Resources.Records_Reports)
    {
    }
}
