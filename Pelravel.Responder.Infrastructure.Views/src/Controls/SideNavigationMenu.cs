/*
 * A navigation list whose containers are SideNavigationMenuItem. It tracks one selected container
 * in _selectedItem and exposes that container's DataContext as SelectedItem. Selection can arrive
 * from items through ISideNavigation, from callers through SetSelectedItem and ClearSelectedItem,
 * or from bindings on SelectedItem; the change callback maps a bound value back to a container by
 * its DataContext. Each SelectedItem change raises the bubbling SelectedItemChanged event. When
 * items are removed or ItemsSource is replaced, the selection moves to a neighbouring node or is
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using ItemsControl = System.Windows.Controls.ItemsControl;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SideNavigationMenu : ItemsControl, ISideNavigation
    {
        /// <summary>
        /// Holds the selected container. SelectedItem holds that container's DataContext.
        /// </summary>
        private SideNavigationMenuItem _selectedItem;

        public event RoutedEventHandler SelectedItemChanged
        {
            add => AddHandler(SelectedItemChangedEvent, value);
            remove => RemoveHandler(SelectedItemChangedEvent, value);
        }

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SideNavigationMenu));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(SideNavigationMenu), new PropertyMetadata(null, OnSelectedItemChanged));

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty ErrorInfoProperty = DependencyProperty.Register("ErrorInfo", typeof(object), typeof(SideNavigationMenu), new PropertyMetadata());

        public object ErrorInfo
        {
            get => GetValue(ErrorInfoProperty);
            set => SetValue(ErrorInfoProperty, value);
        }

        public static readonly DependencyProperty ErrorInfoTemplateProperty = DependencyProperty.Register("ErrorInfoTemplate", typeof(DataTemplate), typeof(SideNavigationMenu), new PropertyMetadata());

        public DataTemplate ErrorInfoTemplate
        {
            get => (DataTemplate)GetValue(ErrorInfoTemplateProperty);
            set => SetValue(ErrorInfoTemplateProperty, value);
        }

        static SideNavigationMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SideNavigationMenu), new FrameworkPropertyMetadata(typeof(SideNavigationMenu)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        /// <summary>
        /// Data items that are already SideNavigationMenuItem are used as their own containers. Any
        /// other item gets a new SideNavigationMenuItem from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SideNavigationMenuItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SideNavigationMenuItem();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Reset the selected item if its no longer in the parent
            if (SelectedItem != null)
            {
                // Only a new source that is an IList is checked. Any other kind of source leaves
                // SelectedItem as it was.
                if (newValue is IList list)
                {
                    if (!list.Contains(SelectedItem))
                    {
                        SelectedItem = null;

                        // Reset the last selected node so that we can select this node again
                        FormControl formControl = this.FindVisualParent<FormControl>();
                        formControl?.ResetLastSelected();
                    }
                }
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Only the first removed item is compared with SelectedItem. If it was selected, the
            // search starts one position above it: removing index 3 tries 2, 1 and 0, then 3
            // onward, which now holds the old item 4. If nothing is selectable, the selection is
            // cleared.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                object removedItem = e.OldItems?.OfType<object>().FirstOrDefault();

                if (Equals(removedItem, SelectedItem))
                {
                    this.SelectNodeFromIndex(e.OldStartingIndex - 1);
                }
            }
        }

        void ISideNavigation.OnItemSelected(SideNavigationMenuItem item)
        {
            UpdateSelectedItem(item);
        }

        void ISideNavigation.OnItemUnSelected(SideNavigationMenuItem item)
        {
            OnItemUnSelected(item);
        }

        private void OnItemUnSelected(SideNavigationMenuItem item)
        {
            if (Equals(_selectedItem, item))
            {
                ClearSelectedItem();
            }
        }

        public void SetSelectedItem(object obj)
        {
            // The fallback returns the first selectable node anywhere in the tree.
            SideNavigationMenuItem item = FindNavigationMenuItem(obj) ?? //We try find that object in the navigation tree
                                          FindFirstSelectableNavigationMenuItem(obj); // if we can't, its possible that its a header so we find the first child which is record.

            if (item != null)
            {
                if (item.CanSelect())
                {
                    item.IsSelected = true; // The isSelect dependency setter runs after this code with replacing back the SelectedItem with null
                    UpdateSelectedItem(item);
                    item.BringIntoView();
                }
            }
        }

        public void ClearSelectedItem()
        {
            // Setting SelectedItem to null runs the change callback. Because _selectedItem is
            // already null by then, the callback only raises SelectedItemChanged.
            if (_selectedItem != null)
            {
                _selectedItem.IsSelected = false;
                _selectedItem = null;
                SelectedItem = null;
            }
        }

        private void UpdateSelectedItem(SideNavigationMenuItem item)
        {
            // _selectedItem is assigned before SelectedItem, so the re-entrant callback finds this
            // same container and changes nothing. If the old container later reports that it was
            // unselected, OnItemUnSelected ignores it because it is no longer _selectedItem.
            if (item != null && !Equals(item, _selectedItem))
            {
                SideNavigationMenuItem oldItem = _selectedItem;
                _selectedItem = item;
                _selectedItem.IsSelected = true;
                SelectedItem = item.DataContext;
                // only update the old item if its not null
                if (oldItem != null)
                {
                    oldItem.IsSelected = false;
                }
            }
        }

        public SideNavigationMenuItem FindNavigationMenuItem(object obj)
        {
            return FindAllNodes(x => Equals(obj, x.DataContext)).FirstOrDefault();
        }

        public SideNavigationMenuItem FindFirstSelectableNavigationMenuItem(object obj)
        {
            return FindAllNodes(x => x.CanSelect()).FirstOrDefault();
        }

        /// <summary>
        /// Walks the containers lazily, one top-level container at a time, and passes the predicate
        /// to each container's own FindAllNodes. Items whose container is not a generated
        /// SideNavigationMenuItem are skipped.
        /// </summary>
        public IEnumerable<SideNavigationMenuItem> FindAllNodes(Func<SideNavigationMenuItem, bool> predicate)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is SideNavigationMenuItem navItem)
                {
                    foreach (SideNavigationMenuItem item in navItem.FindAllNodes(predicate))
                    {
                        yield return item;
                    }
                }
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // When set externally (user clicks the item), finds the node using the dataContext and updates the selected item
            if (d is SideNavigationMenu sideNavigationMenu)
            {
                SideNavigationMenuItem found = null;
                if (e.NewValue != null)
                {
                    // Matching here uses reference equality on DataContext. FindNavigationMenuItem
                    // uses Equals instead.
                    IEnumerable<SideNavigationMenuItem> selectedItems = sideNavigationMenu.FindAllNodes(item => item.DataContext == e.NewValue);
                    found = selectedItems.FirstOrDefault();
                    sideNavigationMenu.UpdateSelectedItem(found);
                }

                // If the value is null or matches no container, the old container is deselected
                // and forgotten, while SelectedItem keeps the new value.
                if (found == null && sideNavigationMenu._selectedItem != null)
                {
                    SideNavigationMenuItem oldItem = sideNavigationMenu._selectedItem;
                    sideNavigationMenu._selectedItem = null;
                    oldItem.IsSelected = false;
                }

                // Raised for every change, including clearing.
                sideNavigationMenu.RaiseSelectedItemChanged();
            }
        }

        private void RaiseSelectedItemChanged()
        {
            RoutedEventArgs args = new RoutedEventArgs(SelectedItemChangedEvent);
            RaiseEvent(args);
        }
    }
}
