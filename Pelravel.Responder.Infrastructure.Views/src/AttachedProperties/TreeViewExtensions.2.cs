/*
 * Attached behaviours for TreeView and TreeViewItem. HideChildren, FooterContent and
 * FooterContentTemplate only store values and have no callbacks here. AllowsShiftTab intercepts
 * Shift+Tab and moves focus to the previous element. SelectFirstOnLoad selects and shows the first
 * visible top-level item when nothing is selected, and ScrollToSelected, set on an item, brings it
 * into view after selection. ScrollTreeViewItemToTop searches the tree depth-first, realizing
 * containers as it goes, then queues a scroll that puts the match at the top of PART_ScrollViewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties {
    public static class TreeViewExtensions {
        public static readonly DependencyProperty HideChildrenProperty = DependencyProperty.RegisterAttached(
            "HideChildren", typeof(bool), typeof(TreeViewExtensions), new PropertyMetadata(false)
        );

        public static readonly DependencyProperty FooterContentTemplateProperty = DependencyProperty.RegisterAttached(
            "FooterContentTemplate", typeof(DataTemplate), typeof(TreeViewExtensions), new PropertyMetadata(null)
        );

        public static readonly DependencyProperty FooterContentProperty = DependencyProperty.RegisterAttached(
            "FooterContent", typeof(object), typeof(TreeViewExtensions), new PropertyMetadata(null)
        );

        public static readonly DependencyProperty AllowsShiftTabProperty = DependencyProperty.RegisterAttached(
            "AllowsShiftTab", typeof(bool), typeof(TreeViewExtensions), new FrameworkPropertyMetadata(false, OnAllowsShiftTabChanged)
        );

        public static readonly DependencyProperty SelectFirstOnLoadProperty = DependencyProperty.RegisterAttached(
            "SelectFirstOnLoad", typeof(bool), typeof(TreeViewExtensions), new FrameworkPropertyMetadata(false, OnSelectFirstOnLoadChanged)
        );

        public static readonly DependencyProperty ScrollToSelectedProperty = DependencyProperty.RegisterAttached(
            "ScrollToSelected", typeof(bool), typeof(TreeViewExtensions), new FrameworkPropertyMetadata(false, OnScrollToSelectedChanged)
        );

        public static void SetHideChildren(DependencyObject element, bool value) {
            element.SetValue(HideChildrenProperty, value);
        }

        public static bool GetHideChildren(DependencyObject element) {
            return (bool) element.GetValue(HideChildrenProperty);
        }

        public static void SetFooterContentTemplate(DependencyObject element, DataTemplate value) {
            element.SetValue(FooterContentTemplateProperty, value);
        }

        public static DataTemplate GetFooterContentTemplate(DependencyObject element) {
            return (DataTemplate) element.GetValue(FooterContentTemplateProperty);
        }

        public static void SetFooterContent(DependencyObject element, object value) {
            element.SetValue(FooterContentProperty, value);
        }

        public static object GetFooterContent(DependencyObject element) {
            return element.GetValue(FooterContentProperty);
        }

        public static void SetAllowsShiftTab(UIElement element, bool value) {
            element.SetValue(AllowsShiftTabProperty, value);
        }

        public static bool GetAllowsShiftTab(UIElement element) {
            return (bool) element.GetValue(AllowsShiftTabProperty);
        }

        public static void SetSelectFirstOnLoad(UIElement element, bool value) {
            element.SetValue(SelectFirstOnLoadProperty, value);
        }

        public static bool GetSelectFirstOnLoad(UIElement element) {
            return (bool) element.GetValue(SelectFirstOnLoadProperty);
        }

        public static void SetScrollToSelected(UIElement element, bool value) {
            element.SetValue(ScrollToSelectedProperty, value);
        }

        public static bool GetScrollToSelected(UIElement element) {
            return (bool) element.GetValue(ScrollToSelectedProperty);
        }

        private static void OnAllowsShiftTabChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TreeView control) return;

            // Removed first, so the handler is attached once when the value is true and not at all
            // when it is false.
            control.PreviewKeyDown -= ControlOnPreviewKeyDown;
            if ((bool) e.NewValue) {
                control.PreviewKeyDown += ControlOnPreviewKeyDown;
            }
        }

        private static void ControlOnPreviewKeyDown(object sender, KeyEventArgs e) {
            // HasFlag also accepts other modifiers, so Ctrl+Shift+Tab counts too.
            var isFocusControlOnShiftTab = e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift) && e.Key == Key.Tab;
            if (!isFocusControlOnShiftTab) return;
            if (Keyboard.FocusedElement is FrameworkElement element) element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            // The key is marked handled even when the focused element is not a FrameworkElement,
            // so the tree's own handling never sees Shift+Tab.
            e.Handled = true;
        }

        private static void OnSelectFirstOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TreeView treeView) return;

            treeView.Loaded -= TreeViewOnLoaded;
            if ((bool) e.NewValue) {
                treeView.Loaded += TreeViewOnLoaded;
                // Takes effect at once for a tree that has already loaded. Otherwise
                // ScrollToFirstNode returns early and the Loaded handler covers it.
                ScrollToFirstNode(treeView);
            }
        }

        private static void TreeViewOnLoaded(object sender, RoutedEventArgs e) {
            if (sender is not TreeView treeView) return;
            if (!GetSelectFirstOnLoad(treeView)) return;

            ScrollToFirstNode(treeView);
        }

        public static void ScrollToFirstNode(this TreeView treeView) {
            if (treeView == null) return;
            if (!treeView.IsLoaded) return;
            // An existing selection is left alone, so a reload never replaces it.
            if (treeView.SelectedItem != null) return;

            var max = treeView.Items.Count;
            for (var i = 0; i < max; i++) {
                // Only top-level items are tried. Containers not yet generated come back null and
                // are skipped, like hidden ones, and if none qualifies nothing is selected.
                if (treeView.ItemContainerGenerator.ContainerFromIndex(i) is not TreeViewItem {IsVisible: true} treeViewItem) continue;
                treeViewItem.IsSelected = true;
                treeViewItem.BringIntoView();
                break;
            }
        }

        private static void OnScrollToSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TreeViewItem treeViewItem) return;

            treeViewItem.Selected -= TreeViewItemOnSelected;
            if ((bool) e.NewValue) {
                treeViewItem.Selected += TreeViewItemOnSelected;
            }
        }

        private static void TreeViewItemOnSelected(object sender, RoutedEventArgs e) {
            if (sender is not TreeViewItem treeViewItem) return;

            if (!GetScrollToSelected(treeViewItem)) return;

            // Selected bubbles up from descendant items too, with sender being the item that holds
            // the handler. DispatchBringIntoView ignores the event unless that item is itself
            // selected.
            DispatchBringIntoView(treeViewItem);
        }

        public static void DispatchBringIntoView(this TreeViewItem treeViewItem) {
            // The property pattern also rejects null.
            if (treeViewItem is not {IsSelected: true}) return;

            // Queued at Background priority, so it runs after pending layout and render work.
            treeViewItem.Dispatcher?.BeginInvoke(() => treeViewItem.BringIntoView(), DispatcherPriority.Background);
        }

        /// <summary>
        /// 滚动到顶部
        /// </summary>
        public static DispatcherOperation ScrollTreeViewItemToTop<T>(this ItemsControl container, Func<T, bool> pred) where T : TreeViewItem {
            // The search runs now and synchronously, and it may realize containers; only the
            // scroll is queued, and the returned operation lets callers wait for it.
            var treeViewItem = container.FindTreeViewItem(pred);
            return container.Dispatcher.BeginInvoke(() => {
                if (treeViewItem == null) return;

                if (container.Template.FindName("PART_ScrollViewer", container) is not ScrollViewer scrollViewer) return;

                // Layout is updated so the bounds are current. Example: VerticalOffset 100 and a
                // bounds Top of 40 give a new offset of 140, while a negative Top scrolls up.
                scrollViewer.UpdateLayout();

                //  Calculate delta need to be scroll
                var rectTreeViewIte = treeViewItem.GetBoundsRelativeToParent(scrollViewer);

                //  Scroll to top
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + rectTreeViewIte.Top);

                // A second layout pass applies the new offset before later queued work runs.
                scrollViewer.UpdateLayout();
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The container itself is tested first, then each child container in index order,
        /// recursing fully into each before the next. The result is null when nothing matches or
        /// either argument is null.
        /// </summary>
        public static T FindTreeViewItem<T>(this ItemsControl container, Func<T, bool> pred) where T : TreeViewItem {
            if (container != null && pred != null) {
                if (container is T target && pred.Invoke(target)) return target;
                var itemsHost = FindItemsHostPanel(container);
                // Reading Children makes the items host set up its item generator before
                // containers are requested below.
                _ = itemsHost?.Children;
                var treeViewPanel = itemsHost as TreeViewPanel;

                var count = container.Items.Count;
                for (var i = 0; i < count; i++) {
                    T item;
                    if (treeViewPanel != null) {
                        // With a TreeViewPanel host the index is brought into view before its
                        // container is read. The direct cast throws if that container is not a T.
                        treeViewPanel.BringIntoView(i);
                        item = (T) container.ItemContainerGenerator.ContainerFromIndex(i);
                    }
                    else {
                        item = (T) container.ItemContainerGenerator.ContainerFromIndex(i);
                        // Otherwise the container is read first and brought into view only if it
                        // exists; a null container skips that index.
                        item?.BringIntoView();
                    }

                    if (item != null) {
                        var targetItem = item.FindTreeViewItem(pred);
                        if (targetItem != null) return targetItem;
                    }
                }
            }

            return default;
        }

        private static Panel FindItemsHostPanel(ItemsControl container) {
            container.ApplyTemplate();
            // The direct cast throws if an element named ItemsHost is not an ItemsPresenter. When
            // none is named, the visual tree is searched, then searched again after a forced
            // layout.
            ItemsPresenter itemsPresenter = (ItemsPresenter) container.Template.FindName("ItemsHost", container);
            if (itemsPresenter == null) {
                itemsPresenter = container.FindVisualChild<ItemsPresenter>();
                if (itemsPresenter == null) {
                    container.UpdateLayout();
                    itemsPresenter = container.FindVisualChild<ItemsPresenter>();
                }
            }

            itemsPresenter?.ApplyTemplate();
            if (itemsPresenter == null) return null;
            // The presenter's first visual child is taken as the host panel, and a child of
            // another type gives null.
            return VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
        }
    }
}
