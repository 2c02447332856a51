/*
 * Attached properties and extension methods for TreeView and TreeViewItem. Several properties only
 * store values, such as the margin multiplier, the items panel border and padding, the
 * hidden-children flag and the footer content, and have no callbacks. The behavioural properties
 * use the detach-then-attach pattern: Shift+Tab focus movement, selecting the first visible root
 * once the tree is loaded, and scrolling a selected item into view once queued layout has run.
 * FindTreeViewItem walks generated containers depth-first, and ScrollTreeViewItemToTop uses it and
 * then offsets the template's scroll viewer so the match sits at the top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using KeyboardNavigation = System.Windows.Input.KeyboardNavigation;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    public static class TreeViewExtensions
    {
        #region ItemMarginMultiplier Property

        /// <summary>
        /// Stored only; nothing in this class reads the value or reacts to changes.
        /// </summary>
        public static readonly DependencyProperty ItemMarginMultiplierProperty =
            DependencyProperty.RegisterAttached(
                "ItemMarginMultiplier",
                typeof (double),
                typeof (TreeViewExtensions),
                new PropertyMetadata(0.0));

        public static void SetItemMarginMultiplier(DependencyObject element, double value)
        {
            element.SetValue(ItemMarginMultiplierProperty, value);
        }

        public static double GetItemMarginMultiplier(DependencyObject element)
        {
            return (double) element.GetValue(ItemMarginMultiplierProperty);
        }

        #endregion

        #region ItemsPanelBorderBrush Property

        /// <summary>
        /// Like the other items panel and footer properties below, this only stores a value; no
        /// callback in this class reacts to it.
        /// </summary>
        public static readonly DependencyProperty ItemsPanelBorderBrushProperty =
            DependencyProperty.RegisterAttached(
                "ItemsPanelBorderBrush",
                typeof (Brush),
                typeof (TreeViewExtensions),
                new PropertyMetadata(null));

        public static void SetItemsPanelBorderBrush(DependencyObject element, Brush value)
        {
            element.SetValue(ItemsPanelBorderBrushProperty, value);
        }

        public static Brush GetItemsPanelBorderBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(ItemsPanelBorderBrushProperty);
        }

        #endregion

        #region ItemsPanelBorderThickness Property

        public static readonly DependencyProperty ItemsPanelBorderThicknessProperty =
            DependencyProperty.RegisterAttached(
                "ItemsPanelBorderThickness",
                typeof (Thickness),
                typeof (TreeViewExtensions),
                new PropertyMetadata(new Thickness()));

        public static void SetItemsPanelBorderThickness(DependencyObject element, Thickness value)
        {
            element.SetValue(ItemsPanelBorderThicknessProperty, value);
        }

        public static Thickness GetItemsPanelBorderThickness(DependencyObject element)
        {
            return (Thickness) element.GetValue(ItemsPanelBorderThicknessProperty);
        }

        #endregion

        #region ItemsPanelPadding Property

        public static readonly DependencyProperty ItemsPanelPaddingProperty =
            DependencyProperty.RegisterAttached(
                "ItemsPanelPadding",
                typeof (Thickness),
                typeof (TreeViewExtensions),
                new PropertyMetadata(new Thickness()));

        public static void SetItemsPanelPadding(DependencyObject element, Thickness value)
        {
            element.SetValue(ItemsPanelPaddingProperty, value);
        }

        public static Thickness GetItemsPanelPadding(DependencyObject element)
        {
            return (Thickness) element.GetValue(ItemsPanelPaddingProperty);
        }

        #endregion

        #region HideChildren Property

        /// <summary>
        /// Stored flag only; nothing here collapses or hides children when it is set.
        /// </summary>
        public static readonly DependencyProperty HideChildrenProperty =
            DependencyProperty.RegisterAttached(
                "HideChildren",
                typeof (bool),
                typeof (TreeViewExtensions),
                new PropertyMetadata(false));

        public static void SetHideChildren(DependencyObject element, bool value)
        {
            element.SetValue(HideChildrenProperty, value);
        }

        public static bool GetHideChildren(DependencyObject element)
        {
            return (bool) element.GetValue(HideChildrenProperty);
        }

        #endregion

        #region FooterContentTemplate Property

        public static readonly DependencyProperty FooterContentTemplateProperty =
            DependencyProperty.RegisterAttached(
                "FooterContentTemplate",
                typeof (DataTemplate),
                typeof (TreeViewExtensions),
                new PropertyMetadata(null));

        public static void SetFooterContentTemplate(DependencyObject element, DataTemplate value)
        {
            element.SetValue(FooterContentTemplateProperty, value);
        }

        public static DataTemplate GetFooterContentTemplate(DependencyObject element)
        {
            return (DataTemplate) element.GetValue(FooterContentTemplateProperty);
        }

        #endregion

        #region FooterContent Property

        public static readonly DependencyProperty FooterContentProperty =
            DependencyProperty.RegisterAttached(
                "FooterContent",
                typeof (object),
                typeof (TreeViewExtensions),
                new PropertyMetadata(null));

        public static void SetFooterContent(DependencyObject element, object value)
        {
            element.SetValue(FooterContentProperty, value);
        }

        public static object GetFooterContent(DependencyObject element)
        {
            return element.GetValue(FooterContentProperty);
        }

        #endregion

        #region AllowsShiftTab Property

        /// <summary>
        /// Only has an effect on a TreeView; other element types are ignored by the callback.
        /// </summary>
        public static readonly DependencyProperty AllowsShiftTabProperty =
            DependencyProperty.RegisterAttached(
                "AllowsShiftTab",
                typeof (bool),
                typeof (TreeViewExtensions),
                new FrameworkPropertyMetadata(false, OnAllowsShiftTabChanged));

        public static void SetAllowsShiftTab(UIElement element, bool value)
        {
            element.SetValue(AllowsShiftTabProperty, value);
        }

        public static bool GetAllowsShiftTab(UIElement element)
        {
            return (bool) element.GetValue(AllowsShiftTabProperty);
        }

        private static void OnAllowsShiftTabChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeView dataGrid)
            {
                dataGrid.PreviewKeyDown -= ControlOnPreviewKeyDown;
                if ((bool) e.NewValue)
                    dataGrid.PreviewKeyDown += ControlOnPreviewKeyDown;
            }
        }

        /// <summary>
        /// Any Tab pressed with Shift held, even together with other modifiers, moves focus back
        /// from the currently focused element. It is marked handled, so the tree view's own key
        /// handling never sees it. The event is handled even when the focused element is not a
        /// FrameworkElement and focus does not move.
        /// </summary>
        private static void ControlOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)
                && e.Key == Key.Tab)
            {
                if (Keyboard.FocusedElement is FrameworkElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }

                e.Handled = true;
            }
        }

        #endregion

        #region SelectFirstOnLoad Property

        public static readonly DependencyProperty SelectFirstOnLoadProperty =
            DependencyProperty.RegisterAttached(
                "SelectFirstOnLoad",
                typeof (bool),
                typeof (TreeViewExtensions),
                new FrameworkPropertyMetadata(false, OnSelectFirstOnLoadChanged));

        public static void SetSelectFirstOnLoad(UIElement element, bool value)
        {
            element.SetValue(SelectFirstOnLoadProperty, value);
        }

        public static bool GetSelectFirstOnLoad(UIElement element)
        {
            return (bool) element.GetValue(SelectFirstOnLoadProperty);
        }

        /// <summary>
        /// The direct call covers a tree view that is already loaded when the property is set.
        /// Before load, the call returns early and the Loaded handler does the work.
        /// </summary>
        private static void OnSelectFirstOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeView treeView)
            {
                treeView.Loaded -= TreeViewOnLoaded;
                if ((bool) e.NewValue)
                {
                    treeView.Loaded += TreeViewOnLoaded;
                    ScrollToFirstNode(treeView);
                }
            }
        }

        /// <summary>
        /// Rechecks the property because Loaded can fire again, for example when the view is added
        /// back to a visual tree. It still only selects when nothing is already selected.
        /// </summary>
        private static void TreeViewOnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeView treeView && GetSelectFirstOnLoad(treeView))
            {
                ScrollToFirstNode(treeView);
            }
        }

        /// <summary>
        /// Does nothing for a null or unloaded tree, or when an item is already selected, so an
        /// existing selection is never overridden. Only root items are scanned; an item whose
        /// container is not generated or not visible is skipped. Example: with roots A (collapsed),
        /// B and C, B is selected and brought into view, and the found flag stops the loop.
        /// </summary>
        public static void ScrollToFirstNode(this TreeView treeView)
        {
            if (treeView is null || !treeView.IsLoaded || treeView.SelectedItem is not null)
                return;

            var itemCount = treeView.Items.Count;
            for (int i = 0, found = 0; i < itemCount && found == 0; i++)
            {
                if (treeView.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem rootItem
                    && rootItem.IsVisible)
                {
                    rootItem.IsSelected = true;
                    rootItem.BringIntoView();
                    found = 1;
                }
            }
        }

        #endregion

        #region ScrollToSelected Property

        /// <summary>
        /// Attached to TreeViewItem elements, not to the TreeView.
        /// </summary>
        public static readonly DependencyProperty ScrollToSelectedProperty =
            DependencyProperty.RegisterAttached(
                "ScrollToSelected",
                typeof (bool),
                typeof (TreeViewExtensions),
                new FrameworkPropertyMetadata(false, OnScrollToSelectedChanged));

        public static void SetScrollToSelected(UIElement element, bool value)
        {
            element.SetValue(ScrollToSelectedProperty, value);
        }

        public static bool GetScrollToSelected(UIElement element)
        {
            return (bool) element.GetValue(ScrollToSelectedProperty);
        }

        private static void OnScrollToSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeViewItem treeView)
            {
                treeView.Selected -= TreeViewItemOnSelected;
                if ((bool) e.NewValue)
                    treeView.Selected += TreeViewItemOnSelected;
            }
        }

        /// <summary>
        /// Selected bubbles, so this handler also runs on ancestor items that carry the property
        /// when a descendant is selected. The IsSelected check in DispatchBringIntoView turns those
        /// calls into no-ops, so only the selected item itself scrolls.
        /// </summary>
        private static void TreeViewItemOnSelected(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem treeViewItem && GetScrollToSelected(treeViewItem))
            {
                DispatchBringIntoView(treeViewItem);
            }
        }

        /// <summary>
        /// If the TreeView item is currently selected, get it into view for the user 
        /// Uses BeginInvoke since the UI may not have finished loading/layout.
        /// </summary>
        public static void DispatchBringIntoView(this TreeViewItem treeViewItem)
        {
            if (treeViewItem is null || !treeViewItem.IsSelected)
                return;
            // Background priority runs BringIntoView after the layout and render work already
            // queued at higher priority, so the item's position is settled first.
            treeViewItem.Dispatcher?.BeginInvoke((Action) (treeViewItem.BringIntoView), System.Windows.Threading.DispatcherPriority.Background);
        }

        #endregion
        
        #region ScrollTreeViewItemToTop Method
        
        /// <summary>
        /// Search for the TreeViewItem satisfying the given predicate, expand it if found and scroll it to top
        /// </summary>
        /// <param name="container">The container to search</param>
        /// <param name="pred">The search predicate</param>
        /// <typeparam name="T">The type of the TreeViewItem to find</typeparam>
        public static System.Windows.Threading.DispatcherOperation ScrollTreeViewItemToTop<T>(this ItemsControl container, Func<T, bool> pred)
            where T : TreeViewItem
        {
            // The search runs immediately and may generate containers; the scroll is deferred to
            // Loaded priority so the layout that follows can complete first.
            var item = container.FindTreeViewItem(pred);
            // Returns the queued operation, so callers can wait for the scroll or continue after
            // it. When the item is missing or the template has no PART_ScrollViewer, the operation
            // does nothing.
            return container.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (item is not null)
                {
                    if (container.Template.FindName("PART_ScrollViewer", container) is ScrollViewer scrollViewer)
                    {
                        scrollViewer.UpdateLayout();
                        // Top is the item's distance from the top of the viewport, so adding it to
                        // the current offset puts the item at the top. Example: offset 300 and
                        // item top 120 give offset 420; an item above the viewport has a negative
                        // top and scrolls up.
                        var itemBounds = item.GetBoundsRelativeToParent(scrollViewer);
                        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + itemBounds.Top);
                        // A second layout pass applies the new offset before the operation
                        // finishes.
                        scrollViewer.UpdateLayout();
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Search for the first TreeViewItem of the given type in TreeView
        /// </summary>
        /// <typeparam name="T">The type of TreeViewItem to find</typeparam>
        public static T FindFirstTreeViewItem<T>(this ItemsControl container) where T : TreeViewItem
        {
            // The always-true predicate returns the container itself when it is a T, and otherwise
            // the first T found in depth-first order.
            return FindTreeViewItem<T>(container, _ => true);
        }

        /// <summary>
        /// Search for the TreeViewItem satisfying the given predicate
        /// </summary>
        /// <param name="container">The container to search</param>
        /// <param name="pred">The search predicate</param>
        /// <typeparam name="T">The type of the TreeViewItem to find</typeparam>
        public static T FindTreeViewItem<T>(this ItemsControl container, Func<T, bool> pred) where T : TreeViewItem
        {
            // Pre-order depth-first search: the container is tested before its children, and the
            // first match found is returned. A null container or predicate gives null.
            if (container is null || pred is null)
                return null;

            if (container is T typed && pred(typed))
                return typed;

            // Without an items host panel the children cannot be reached, so the search of this
            // subtree stops.
            var p = FindItemsHostPanel(container);
            if (p is null)
                return null;

            // With Controls.TreeViewPanel, the container is read after the panel's
            // BringIntoView(i) call. With any other panel, only containers that already exist are
            // visited and then brought into view.
            var virtualizingPanel = p as Controls.TreeViewPanel; //our new virtualized panel

            for (int i = 0, count = container.Items.Count; i < count; i++)
            {
                T resultContainer;

                if (virtualizingPanel is not null)
                {
                    virtualizingPanel.BringIntoView(i);
                    // Every generated container must be a T or null; any other container type
                    // makes this cast throw.
                    resultContainer = (T) container.ItemContainerGenerator.ContainerFromIndex(i);
                }
                else
                {
                    resultContainer = (T) container.ItemContainerGenerator.ContainerFromIndex(i);

                    // A null container, one that has not been generated, is skipped.
                    if (resultContainer is not FrameworkElement fe)
                        continue;

                    fe.BringIntoView();
                }

                if (resultContainer is not null)
                {
                    // The recursion searches the child's own items host, so the walk goes as deep
                    // as generated containers exist.
                    var result = FindTreeViewItem(resultContainer, pred);
                    if (result is not null)
                        return result;
                }
            }

            return default;
        }

        private static Panel FindItemsHostPanel(ItemsControl container)
        {
            // ApplyTemplate builds the template's visual tree so that FindName can find its named
            // parts.
            container.ApplyTemplate();

            // Get itemshost panel for checking if the root treeview is virtualized
            var itemsPresenter =
                (ItemsPresenter) container.Template.FindName("ItemsHost", container) ??
                Helpers.UIHelper.FindVisualChild<ItemsPresenter>(container); //support for our custom TV template

            // When neither lookup finds a presenter, a forced layout pass may build the visual
            // tree, and the visual-tree search is tried once more.
            if (itemsPresenter is null)
            {
                //try updating the layout in case it's not initialized and call the method again
                container.UpdateLayout();
                itemsPresenter = Helpers.UIHelper.FindVisualChild<ItemsPresenter>(container);
            }

            // Applying the presenter's template creates the panel that hosts the items.
            itemsPresenter?.ApplyTemplate();

            if (itemsPresenter is null)
                return null;

            // The host panel is the presenter's first visual child; a child that is not a Panel
            // gives null.
            return VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
        }
        
        #endregion
    }
}
