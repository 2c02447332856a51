/*
 * Hosts a read-only form made of a side navigation menu and a sticky-header tree view, and keeps
 * the two in step: picking a menu item scrolls the content to the matching header, and a new
 * sticky header in the content selects the matching menu item. The shared _isUpdatingContent flag
 * stops each direction from echoing back into the other. Display also drives the menu: Reader
 * clears its selection, Full restores the last selected item, and a menu pick while in Reader
 * switches to ReaderAndMenu, which ShowMasterCommand turns back into Reader.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ReadOnlyFormControl : System.Windows.Controls.Control
{
    /// <summary>
    /// True while one side is pushing a change to the other; both event handlers check it, so a
    /// scroll or selection they cause does not set off the opposite handler.
    /// </summary>
    private bool _isUpdatingContent;
    /// <summary>
    /// Created lazily by ShowMasterCommand and null until then, hence the null-conditional call in
    /// OnDisplayChanged.
    /// </summary>
    private ActionCommand _showMasterCommand;
    /// <summary>
    /// Last non-null menu selection, kept so Full mode can restore it after Reader mode has cleared
    /// the menu.
    /// </summary>
    private object _lastSelected;
    
    public static readonly DependencyProperty NavigationMenuProperty =
        DependencyProperty.Register("NavigationMenu", typeof(SideNavigationMenu),
            typeof(ReadOnlyFormControl), new PropertyMetadata(null, OnNavigationMenuChanged));

    public static readonly DependencyProperty ContentProperty =
        DependencyProperty.Register("Content", typeof(StickyHeaderTreeView), typeof(ReadOnlyFormControl),
            new PropertyMetadata(null, OnContentChanged));

    public static readonly DependencyProperty DisplayProperty =
        DependencyProperty.Register("Display", typeof(DisplayType), typeof(ReadOnlyFormControl),
            new PropertyMetadata(DisplayType.Full, OnDisplayChanged));

    /// <summary>
    /// Default 400; nothing in this class reads it.
    /// </summary>
    public static readonly DependencyProperty MinContentSizeProperty =
        DependencyProperty.Register("MinContentSize", typeof(double),
            typeof(ReadOnlyFormControl), new PropertyMetadata(400d));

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
    /// Both the content and the menu must be attached before either syncing direction runs.
    /// </summary>
    private bool HasFormContent => Content != null && NavigationMenu != null;

    public ICommand ShowMasterCommand => _showMasterCommand ??= new ActionCommand(ShowMaster, CanShowMaster);

    static ReadOnlyFormControl()
    {
        // Points the default style key at this type so a style keyed by ReadOnlyFormControl is
        // applied.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ReadOnlyFormControl),
            new FrameworkPropertyMetadata(typeof(ReadOnlyFormControl)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new FrameworkElementAutomationPeer(this);
    }

    private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ReadOnlyFormControl control)
        {
            control.OnDisplayChanged();
        }
    }

    /// <summary>
    /// Neither branch runs for ReaderAndMenu, so entering it from a menu pick leaves the current
    /// selection alone.
    /// </summary>
    private void OnDisplayChanged()
    {
        if (Display is DisplayType.Reader)
        {
            UnSelectNavigation();
        }

        if (Display is DisplayType.Full)
        {
            ReSelectLast();
        }
        
        // Command availability depends on Display, so listeners re-query CanShowMaster after every
        // mode change.
        _showMasterCommand?.RaiseCanExecuteChanged();
    }

    private void ReSelectLast()
    {
        NavigationMenu?.SetSelectedItem(_lastSelected);
    }

    private void UnSelectNavigation()
    {
        NavigationMenu?.ClearSelectedItem();
    }

    /// <summary>
    /// Null selections are ignored, so clearing the menu for Reader mode keeps the item that
    /// ReSelectLast later restores.
    /// </summary>
    private void UpdateLastSelected()
    {
        if(NavigationMenu?.SelectedItem != null)
            _lastSelected = NavigationMenu.SelectedItem;
    }

    private static void OnNavigationMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ReadOnlyFormControl control)
        {
            control.OnNavigationMenuChanged((SideNavigationMenu)e.OldValue, (SideNavigationMenu)e.NewValue);
        }
    }

    /// <summary>
    /// Moves the selection handler from the old menu to the new one, so a replaced menu stops
    /// driving this control.
    /// </summary>
    private void OnNavigationMenuChanged(SideNavigationMenu oldValue, SideNavigationMenu newValue)
    {
        if (oldValue != null)
        {
            oldValue.SelectedItemChanged -= NavigationMenuOnSelectedItemChanged;
        }

        if (newValue != null)
        {
            newValue.SelectedItemChanged += NavigationMenuOnSelectedItemChanged;
        }
    }

    private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ReadOnlyFormControl control)
        {
            control.OnContentChanged((StickyHeaderTreeView)e.OldValue, (StickyHeaderTreeView)e.NewValue);
        }
    }

    /// <summary>
    /// Same handover as for the menu, applied to the content's sticky header event.
    /// </summary>
    private void OnContentChanged(StickyHeaderTreeView oldValue, StickyHeaderTreeView newValue)
    {
        if (oldValue != null)
        {
            oldValue.StickyHeaderChanged -= ContentOnStickyHeaderChanged;
        }

        if (newValue != null)
        {
            newValue.StickyHeaderChanged += ContentOnStickyHeaderChanged;
        }
    }

    /// <summary>
    /// Records the selection first, even when syncing is then skipped. In Reader mode it switches
    /// to ReaderAndMenu and forces a synchronous layout of the content, so the scroll is measured
    /// against the new arrangement.
    /// </summary>
    private async void NavigationMenuOnSelectedItemChanged(object sender, RoutedEventArgs e)
    {
        UpdateLastSelected();
        
        if (!_isUpdatingContent && HasFormContent && NavigationMenu.SelectedItem != null)
        {
            _isUpdatingContent = true;
            if (Display == DisplayType.Reader)
            {
                Display = DisplayType.ReaderAndMenu;
                UIHelper.InvalidateFrameworkLayout(Content);
                Content.UpdateLayout();
            }

            // The flag stays set across the await, so sticky header changes raised while the
            // content scrolls are not written back into the menu.
            await Content.ScrollToStickyHeader(NavigationMenu.SelectedItem);
            _isUpdatingContent = false;
        }
    }
    
    /// <summary>
    /// The header now at the top of the content becomes the menu selection; any selection event
    /// this raises skips scrolling because the flag is set, though it still updates _lastSelected.
    /// </summary>
    private void ContentOnStickyHeaderChanged(object sender, RoutedEventArgs e)
    {
        if (!_isUpdatingContent && HasFormContent && Content.StickyHeader != null)
        {
            _isUpdatingContent = true;
            NavigationMenu.SetSelectedItem(Content.StickyHeader);
            _isUpdatingContent = false;
        }
    }

    /// <summary>
    /// Switching to Reader is only offered while the menu is shown beside the content.
    /// </summary>
    private bool CanShowMaster()
    {
        return Display == DisplayType.ReaderAndMenu;
    }

    private void ShowMaster()
    {
        if (CanShowMaster())
            Display = DisplayType.Reader;
    }
}
