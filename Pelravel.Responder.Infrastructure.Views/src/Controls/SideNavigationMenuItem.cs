/*
 * A navigation tree node whose nested items are generated as SideNavigationMenuItem containers and
 * marked as sub-items. A mouse press, or Enter or Space, focuses the item and sets IsSelected when
 * the item is selectable. The IsSelected change callback passes the item to LogicalParent when
 * that parent implements ISideNavigation, and a parent menu item forwards it the same way, so the
 * notification climbs the tree. Removing the selected child from Items, or hiding the selected
 * item, calls SelectNodeFromIndex on the enclosing SideNavigationMenu's side.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SideNavigationMenuItem : HeaderedItemsControl, ISideNavigation
    {
        /// <summary>
        /// Defaults to true; when false, a click or key still takes focus but leaves IsSelected
        /// unchanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectableProperty;
        public static readonly DependencyProperty IsSelectedProperty;
        /// <summary>
        /// Set to true by a parent item for each container it prepares; items not prepared by a
        /// parent SideNavigationMenuItem keep the default false.
        /// </summary>
        public static readonly DependencyProperty IsSubMenuItemProperty;

        public bool IsSelectable
        {
            get
            {
                return (bool)GetValue(IsSelectableProperty);
            }
            set
            {
                SetValue(IsSelectableProperty, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        public bool IsSubMenuItem
        {
            get
            {
                return (bool)GetValue(IsSubMenuItemProperty);
            }
            set
            {
                SetValue(IsSubMenuItemProperty, value);
            }
        }

        /// <summary>
        /// Falls back to the ItemsControl that generated this container when Parent is null, so
        /// generated containers still reach their owner.
        /// </summary>
        internal object LogicalParent
        {
            get { return Parent ?? ItemsControlFromItemContainer(this); }
        }

        static SideNavigationMenuItem()
        {
            IsSelectableProperty = DependencyProperty.Register(nameof(IsSelectable), typeof(bool), typeof(SideNavigationMenuItem), new FrameworkPropertyMetadata(true));
            IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(SideNavigationMenuItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));
            IsSubMenuItemProperty = DependencyProperty.Register(nameof(IsSubMenuItem), typeof(bool), typeof(SideNavigationMenuItem), new PropertyMetadata(false));

            // Makes the theme style keyed by this type the default style instead of the one
            // inherited from the base type's metadata.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SideNavigationMenuItem), new FrameworkPropertyMetadata(typeof(SideNavigationMenuItem)));
        }

        public SideNavigationMenuItem()
        {
            IsVisibleChanged += OnIsVisibleChanged;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are SideNavigationMenuItem instances serve as their own
            // containers; any other item gets a new one from GetContainerForItemOverride.
            return item is SideNavigationMenuItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SideNavigationMenuItem();
        }

        /// <summary>
        /// Runs for each prepared container, including items that are their own container, and
        /// marks it as a sub-item before the base preparation runs.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            ((SideNavigationMenuItem)element).IsSubMenuItem = true;
            base.PrepareContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Only removals are handled: the first removed item is compared with the menu's
            // SelectedItem, and on a match SelectNodeFromIndex is called with the index before it,
            // so removing index 2 passes 1 and removing index 0 passes -1.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var oldItem = e.OldItems?.OfType<object>().FirstOrDefault();
                var sideNavigationMenu = UIHelper.FindVisualParent<SideNavigationMenu>(this);
                if (Equals(oldItem, sideNavigationMenu?.SelectedItem))
                    this.SelectNodeFromIndex(e.OldStartingIndex - 1);
            }
        }

        /// <summary>
        /// Acts only when this item is selected and its own Visibility is Hidden, so Collapsed does
        /// not trigger it; the menu must itself be visible, so hiding the whole menu leaves the
        /// selection alone.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsSelected && Visibility == Visibility.Hidden)
            {
                var sideNavigationMenu = UIHelper.FindVisualParent<SideNavigationMenu>(this);
                if (sideNavigationMenu != null && sideNavigationMenu.IsVisible)
                    sideNavigationMenu.SelectNodeFromIndex(0);
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            TrySelect();
            // Set before the base call so ancestors on the bubbling route, outer menu items
            // included, see the press as already handled.
            e.Handled = true;
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Other keys stay unhandled and continue to the base handler.
            if (e.Key == (Key.Enter) || e.Key == Key.Space)
            {
                TrySelect();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        private void TrySelect()
        {
            // Focus is taken before the selectability check, so a non-selectable item still gets
            // keyboard focus.
            Keyboard.Focus(this);
            if (IsSelectable)
            {
                // Setting true on an already selected item raises no change callback, so a
                // repeated click sends no second notification.
                IsSelected = true;
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SideNavigationMenuItem item)
                item.OnIsSelectedChanged();
        }

        private void OnIsSelectedChanged()
        {
            // Only the change to true is reported; deselection is not forwarded from here.
            if (IsSelected)
                OnItemSelected(this);
        }

        void ISideNavigation.OnItemSelected(SideNavigationMenuItem item)
        {
            OnItemSelected(item);
        }

        void ISideNavigation.OnItemUnSelected(SideNavigationMenuItem item)
        {
            OnItemUnSelected(item);
        }

        private void OnItemSelected(SideNavigationMenuItem item)
        {
            if (LogicalParent is ISideNavigation parent)
            {
                parent.OnItemSelected(item);
            }
        }

        private void OnItemUnSelected(SideNavigationMenuItem item)
        {
            if (LogicalParent is ISideNavigation parent)
            {
                parent.OnItemUnSelected(item);
            }
        }

        /// <summary>
        /// Depth-first, pre-order and lazy: this node first, then each child's subtree in item
        /// order. A child whose container is not generated gives null and is skipped together with
        /// its subtree.
        /// </summary>
        public IEnumerable<SideNavigationMenuItem> FindAllNodes(Func<SideNavigationMenuItem, bool> predicate)
        {
            if (predicate(this))
                yield return this;

            for (int i = 0; i < Items.Count; i++)
            {
                var child = ItemContainerGenerator.ContainerFromIndex(i) as SideNavigationMenuItem;
                if (child is not null)
                {
                    foreach (var match in child.FindAllNodes(predicate))
                    {
                        yield return match;
                    }
                }
            }
        }

        /// <summary>
        /// Only Hidden excludes the item; a Collapsed item still passes this check.
        /// </summary>
        public bool CanSelect()
        {
            return IsSelectable && Visibility != Visibility.Hidden;
        }
    }
}
