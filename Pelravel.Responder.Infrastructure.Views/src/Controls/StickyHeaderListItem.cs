/*
 * Item container of StickyHeaderList and StickyHeaderItemsControl. It tells the owning
 * StickyHeaderList when its context menu opens and closes, so that a scroll can close the open menu.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class StickyHeaderListItem : ListBoxItem
{
    protected override void OnContextMenuOpening(ContextMenuEventArgs e)
    {
        base.OnContextMenuOpening(e);
        (ItemsControl.ItemsControlFromItemContainer(this) as StickyHeaderList)?.OnItemContextMenuOpened(this);
    }

    protected override void OnContextMenuClosing(ContextMenuEventArgs e)
    {
        base.OnContextMenuClosing(e);
        (ItemsControl.ItemsControlFromItemContainer(this) as StickyHeaderList)?.OnItemContextMenuClosed(this);
    }
}
