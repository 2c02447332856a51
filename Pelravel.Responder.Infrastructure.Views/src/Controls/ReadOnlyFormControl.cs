/*
 * Keeps a side navigation menu and a scrolling content tree with sticky headers in step in both
 * directions. Picking a menu item scrolls the content to the matching header, and a scroll that
 * changes the sticky header selects the matching menu item. Both handlers share the
 * _isUpdatingContent flag, so a change made by one does not echo back through the other. Display
 * also drives the menu: entering Master clears its selection, returning to Normal restores the
 * last remembered item, and picking an item while in Master switches to MasterAndContent before
 * the scroll.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ReadOnlyFormControl : Control
    {
        /// <summary>
        /// A change moves the SelectedItemChanged subscription from the old menu to the new one, so
        /// only the current menu drives scrolling.
        /// </summary>
        public static readonly DependencyProperty NavigationMenuProperty = DependencyProperty.Register("NavigationMenu", typeof(SideNavigationMenu), typeof(ReadOnlyFormControl), new PropertyMetadata(null, new PropertyChangedCallback(OnNavigationMenuChanged)));

        /// <summary>
        /// A change moves the StickyHeaderChanged subscription from the old content tree to the new
        /// one.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(StickyHeaderTreeView), typeof(ReadOnlyFormControl), new PropertyMetadata(null, new PropertyChangedCallback(OnContentChanged)));

        /// <summary>
        /// Every change adjusts the menu selection and refreshes the can-execute state of
        /// ShowMasterCommand.
        /// </summary>
        public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(DisplayType), typeof(ReadOnlyFormControl), new PropertyMetadata(DisplayType.Normal, new PropertyChangedCallback(OnDisplayChanged)));

        public static readonly DependencyProperty MinContentSizeProperty = DependencyProperty.Register("MinContentSize", typeof(double), typeof(ReadOnlyFormControl), new PropertyMetadata(400.0));

        /// <summary>
        /// True while one direction of the sync runs. It stays true across the awaited scroll, so
        /// sticky header changes raised during that scroll do not reselect menu items.
        /// </summary>
        private bool _isUpdatingContent;

        private ActionCommand _showMasterCommand;

        /// <summary>
        /// Last non-null menu selection, restored when Display goes back to Normal after Master
        /// cleared the menu.
        /// </summary>
        private object _lastSelected;

        public SideNavigationMenu NavigationMenu
        {
            get => (SideNavigationMenu)GetValue(NavigationMenuProperty);
            set => SetValue(NavigationMenuProperty, value);
        }

        public StickyHeaderTreeView Content
        {
            get => (StickyHeaderTreeView)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public DisplayType Display
        {
            get => (DisplayType)GetValue(DisplayProperty);
            set => SetValue(DisplayProperty, value);
        }

        public double MinContentSize
        {
            get => (double)GetValue(MinContentSizeProperty);
            set => SetValue(MinContentSizeProperty, value);
        }

        /// <summary>
        /// The sync runs only when both a content tree and a navigation menu are set.
        /// </summary>
        private bool HasFormContent
        {
            get
            {
                if (Content != null)
                    return NavigationMenu != null;
                return false;
            }
        }

        /// <summary>
        /// Created on first read. It can execute only in MasterAndContent, and OnDisplayChanged
        /// raises CanExecuteChanged so bound buttons follow the mode.
        /// </summary>
        public ICommand ShowMasterCommand
        {
            get
            {
                ActionCommand showMasterCommand = _showMasterCommand;
                if (showMasterCommand == null)
                    return _showMasterCommand = new ActionCommand(() => ShowMaster(), () => CanShowMaster());
                return showMasterCommand;
            }
        }

        static ReadOnlyFormControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ReadOnlyFormControl), new FrameworkPropertyMetadata(typeof(ReadOnlyFormControl)));
        }

        protected override AutomationPeer OnCreateAutomationPeer() => new FrameworkElementAutomationPeer(this);

        private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ReadOnlyFormControl readOnlyFormControl))
                return;
            readOnlyFormControl.OnDisplayChanged();
        }

        private void OnDisplayChanged()
        {
            // MasterAndContent leaves the menu selection as it is.
            if (Display == DisplayType.Master)
                UnSelectNavigation();
            if (Display == DisplayType.Normal)
                ReSelectLast();
            // Stays null until ShowMasterCommand is first read, and until then no one can be
            // listening for the change.
            ActionCommand showMasterCommand = _showMasterCommand;
            if (showMasterCommand == null)
                return;
            showMasterCommand.RaiseCanExecuteChanged();
        }

        private void ReSelectLast()
        {
            SideNavigationMenu navigationMenu = NavigationMenu;
            if (navigationMenu == null)
                return;
            navigationMenu.SetSelectedItem(_lastSelected);
        }

        private void UnSelectNavigation()
        {
            SideNavigationMenu navigationMenu = NavigationMenu;
            if (navigationMenu == null)
                return;
            navigationMenu.ClearSelectedItem();
        }

        /// <summary>
        /// Null selections are skipped, so clearing the menu in Master mode keeps the remembered
        /// item.
        /// </summary>
        private void UpdateLastSelected()
        {
            object item = NavigationMenu?.SelectedItem;
            if (item == null)
                return;
            _lastSelected = item;
        }

        private static void OnNavigationMenuChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ReadOnlyFormControl readOnlyFormControl))
                return;
            readOnlyFormControl.OnNavigationMenuChanged((SideNavigationMenu)e.OldValue, (SideNavigationMenu)e.NewValue);
        }

        private void OnNavigationMenuChanged(SideNavigationMenu oldValue, SideNavigationMenu newValue)
        {
            if (oldValue != null)
                oldValue.SelectedItemChanged -= new RoutedEventHandler(NavigationMenuOnSelectedItemChanged);
            if (newValue == null)
                return;
            newValue.SelectedItemChanged += new RoutedEventHandler(NavigationMenuOnSelectedItemChanged);
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ReadOnlyFormControl readOnlyFormControl))
                return;
            readOnlyFormControl.OnContentChanged((StickyHeaderTreeView)e.OldValue, (StickyHeaderTreeView)e.NewValue);
        }

        private void OnContentChanged(StickyHeaderTreeView oldValue, StickyHeaderTreeView newValue)
        {
            if (oldValue != null)
                oldValue.StickyHeaderChanged -= new RoutedEventHandler(ContentOnStickyHeaderChanged);
            if (newValue == null)
                return;
            newValue.StickyHeaderChanged += new RoutedEventHandler(ContentOnStickyHeaderChanged);
        }

        /// <summary>
        /// The remembered item is updated first, even when the change came from
        /// ContentOnStickyHeaderChanged. When that handler set the selection, the flag is already
        /// true and no scroll back follows.
        /// </summary>
        private async void NavigationMenuOnSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            UpdateLastSelected();
            if (!_isUpdatingContent && HasFormContent && NavigationMenu.SelectedItem != null)
            {
                _isUpdatingContent = true;
                // Picking an item in Master mode switches to MasterAndContent. The content's
                // layout is invalidated and updated synchronously so it has its new size before
                // the scroll starts.
                if (Display == DisplayType.Master)
                {
                    Display = DisplayType.MasterAndContent;
                    UIHelper.InvalidateFrameworkLayout(Content);
                    Content.UpdateLayout();
                }
                await Content.ScrollToStickyHeader(NavigationMenu.SelectedItem);
                _isUpdatingContent = false;
            }
        }

        /// <summary>
        /// A scroll that reports a new sticky header is mirrored into the menu under the flag. The
        /// SelectedItemChanged that follows records the item but does not scroll again.
        /// </summary>
        private void ContentOnStickyHeaderChanged(object sender, RoutedEventArgs e)
        {
            if (_isUpdatingContent || !HasFormContent || Content.StickyHeader == null)
                return;
            _isUpdatingContent = true;
            NavigationMenu.SetSelectedItem(Content.StickyHeader);
            _isUpdatingContent = false;
        }

        private bool CanShowMaster() => Display == DisplayType.MasterAndContent;

        /// <summary>
        /// Goes from MasterAndContent back to Master, and OnDisplayChanged then clears the menu
        /// selection.
        /// </summary>
        private void ShowMaster()
        {
            if (!CanShowMaster())
                return;
            Display = DisplayType.Master;
        }
    }
}
