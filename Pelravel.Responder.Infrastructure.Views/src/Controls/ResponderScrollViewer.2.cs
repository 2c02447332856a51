/*
 * Closes whichever context menu was opened inside the scroll viewer as soon as its scroll state
 * changes. Class handlers, registered once for the type, look up the menu that belongs to the
 * element an opening event came from and store it in the per-instance field. The matching closing
 * event clears that field, and the scroll-change override closes the stored menu and forgets it.
 * The menu is taken from the source element itself or, failing that, from its nearest visual
 * ancestor that has one.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderScrollViewer : ScrollViewer
    {
        private ContextMenu _openMenu;

        static ResponderScrollViewer()
        {
            // Passing true for handledEventsToo makes these handlers run even when a descendant
            // has already marked the event handled.
            EventManager.RegisterClassHandler(typeof(ResponderScrollViewer), FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(OnContextMenuOpen), true);
            EventManager.RegisterClassHandler(typeof(ResponderScrollViewer), FrameworkElement.ContextMenuClosingEvent, new ContextMenuEventHandler(OnContextMenuClose), true);
        }

        private static void OnContextMenuClose(object sender, ContextMenuEventArgs e)
        {
            var sv = sender as ResponderScrollViewer;
            if (sv != null)
            {
                var source = e.OriginalSource as FrameworkElement;
                if (source != null)
                {
                    var menu = FindSourceContextMenu(sv, source);

                    // The field is cleared only when the closing menu is the one recorded, so a
                    // close from some other menu leaves the tracked one in place.
                    if (object.Equals(menu, sv._openMenu))
                    {
                        sv._openMenu = null;
                    }
                }
            }
        }

        private static void OnContextMenuOpen(object sender, ContextMenuEventArgs e)
        {
            var sv = sender as ResponderScrollViewer;
            if (sv != null)
            {
                var source = e.OriginalSource as FrameworkElement;
                if (source != null)
                {
                    var menu = FindSourceContextMenu(sv, source);
                    // When no menu is found, the null result also replaces the record.
                    if (!object.Equals(menu, sv._openMenu))
                    {
                        sv._openMenu = menu;
                    }
                }
            }
        }

        private void CloseOpenContextMenu()
        {
            if (_openMenu != null)
            {
                // Setting IsOpen to false closes the popup. Clearing the field keeps a later
                // scroll from acting on the menu again.
                _openMenu.IsOpen = false;
                _openMenu = null;
            }
        }

        /// <summary>
        /// See https://stackoverflow.com/a/9141117
        /// </summary>
        private static ContextMenu FindSourceContextMenu(ResponderScrollViewer sv, FrameworkElement element)
        {
            // The element's own menu takes priority over any ancestor's.
            var ret = element?.ContextMenu;

            if (ret is null)
            {
                // Falls back to the nearest visual ancestor that carries a menu, with the viewer
                // passed as the boundary of the search.
                var parent = UIHelper.FindVisualParent<FrameworkElement>(element, x => x.ContextMenu is not null, boundary: sv);

                if (parent is null)
                {
                    return null;
                }
                
                ret = parent.ContextMenu;
            }

            return ret;
        }

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);

            // ScrollChanged also fires for extent and viewport changes, so those close the tracked
            // menu as well.
            CloseOpenContextMenu();
        }
    }
}
