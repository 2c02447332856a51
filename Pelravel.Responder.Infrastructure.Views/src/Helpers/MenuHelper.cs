/*
 * Deep-copies a menu item tree by building new items whose key properties are one-way bound to the
 * originals, so the copies follow later changes in the source instead of holding snapshots. Only
 * MenuItem children are copied recursively; other item types are dropped.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Views.Helpers;

public static class MenuHelper
{
    public static MenuItem Clone(this MenuItem menuItem)
    {
        MenuItem clone = new MenuItem();

        SetupCloneBindings(clone, menuItem);

        if (menuItem.HasItems && menuItem.Items.Count > 0)
        {
            // Each child clone binds to its own source child; items added to the source later are
            // not copied, though a bound ItemsSource is followed through its binding.
            menuItem.Items.OfType<MenuItem>().ForEach(x => clone.Items.Add(x.Clone()));
        }

        return clone;
    }

    public static void SetupCloneBindings(this MenuItem clone, HeaderedItemsControl source, bool useTooltipIfHeaderNull = false)
    {
        // With useTooltipIfHeaderNull and no header, the clone's header binds to the source's
        // ToolTip; the choice is made once, so a header set later is not picked up.
        string prop = (useTooltipIfHeaderNull && source.Header == null) ? nameof(ToolTip) : nameof(HeaderedItemsControl.Header);
        clone.SetCloneBinding(source, HeaderedItemsControl.HeaderProperty, prop);
        clone.SetCloneBinding(source, FrameworkElement.DataContextProperty);
        clone.SetCloneBinding(source, UIElement.VisibilityProperty);
        clone.SetCloneBinding(source, UIElement.IsEnabledProperty);
        clone.SetCloneBinding(source, MenuItem.CommandProperty);
        clone.SetCloneBinding(source, MenuItem.CommandParameterProperty);
        clone.SetCloneBinding(source, ItemsControl.ItemsSourceProperty);
        clone.SetCloneBinding(source, ItemsControl.ItemContainerStyleProperty);
        clone.SetCloneBinding(source, ItemsControl.ItemTemplateProperty);
    }

    public static void SetCloneBinding(this MenuItem clone, FrameworkElement source, DependencyProperty depProp)
    {
        clone.SetCloneBinding(source, depProp, depProp.Name);
    }

    public static void SetCloneBinding(this MenuItem clone, FrameworkElement source, DependencyProperty cloneDepProp, string sourcePropName)
    {
        // The path is resolved on the source element itself, not its data context, and OneWay
        // means edits on the clone never flow back.
        Binding binding = new Binding(sourcePropName)
        {
            Source = source,
            Mode = BindingMode.OneWay
        };

        clone.SetBinding(cloneDepProp, binding);
    }
}
