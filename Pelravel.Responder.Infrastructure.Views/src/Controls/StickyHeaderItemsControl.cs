/*
 * Items control that shows its items in StickyHeaderListItem containers, using an item directly
 * when it already is one.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class StickyHeaderItemsControl : ItemsControl
{
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is StickyHeaderListItem;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new StickyHeaderListItem();
    }
}
