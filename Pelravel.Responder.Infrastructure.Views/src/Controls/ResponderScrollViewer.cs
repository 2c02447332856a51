/*
 * Remembers the context menu opened from content inside the scroll viewer and closes it as soon as
 * the scroll position changes. Class handlers for the opening and closing routed events are
 * registered to run even for already handled events, and they keep _openMenu current.
 * OnScrollChanged then shuts whatever menu is still recorded.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// This ScrollViewer will properly close context menus when scroll events occur.
/// See https://stackoverflow.com/a/18212250
/// </summary>
public class ResponderScrollViewer : ScrollViewer
{
    private ContextMenu? _openMenu;

    static ResponderScrollViewer()
    {
        EventManager.RegisterClassHandler(typeof(ResponderScrollViewer), ContextMenuOpeningEvent,
            new ContextMenuEventHandler(OnContextMenuOpen), true);    
        EventManager.RegisterClassHandler(typeof(ResponderScrollViewer), ContextMenuClosingEvent,
            new ContextMenuEventHandler(OnContextMenuClose), true);
    }

    /// <summary>
    /// Clears the record only when the closing menu is the stored one, so closing some other menu
    /// does not drop the tracked one.
    /// </summary>
    private static void OnContextMenuClose(object sender, ContextMenuEventArgs e)
    {
        if (sender is ResponderScrollViewer sv
            && e.OriginalSource is FrameworkElement fe
            && Equals(FindSourceContextMenu(sv, fe), sv._openMenu))
        {
            sv._openMenu = null;
        }
    }

    private static void OnContextMenuOpen(object sender, ContextMenuEventArgs e)
    {
        if (sender is ResponderScrollViewer sv && e.OriginalSource is FrameworkElement fe)
        {
            var menu = FindSourceContextMenu(sv, fe);
            if (!Equals(menu, sv._openMenu))
                sv._openMenu = menu;
        }
    }

    private void CloseOpenContextMenu()
    {
        if (_openMenu != null)
        {
            _openMenu.IsOpen = false;
            _openMenu = null;
        }
    }

    /// <summary>
    /// Uses the source element's own ContextMenu first; otherwise it asks FindVisualParent, passing
    /// the scroll viewer as well, for a Control ancestor that has one. Returns null when neither
    /// yields a menu.
    /// </summary>
    private static ContextMenu? FindSourceContextMenu(ResponderScrollViewer sv, FrameworkElement? element)
    {
        var menu = element?.ContextMenu;
        if (menu is null)
        {
            var source = element.FindVisualParent<Control>(x => x.ContextMenu != null, sv);
            if (source is null)
                return null;

            menu = source.ContextMenu;
        }

        return menu;
    }

    protected override void OnScrollChanged(ScrollChangedEventArgs e)
    {
        base.OnScrollChanged(e);

        CloseOpenContextMenu();
    }
}
