/*
 * Attached properties that choose the back command a DetailBar shows, navigate from list and
 * side-menu items, and copy close settings from an enclosing dialog. Four properties share one
 * change callback, CalculateBackCommand, which rereads all of them from the DetailBar on every
 * change. So the order in which XAML sets them does not matter, and the last change decides.
 * NavigateToDetailCommand attaches mouse and key handlers to items, and those handlers read the
 * command back from the item when they fire. UseDialogCloseCommand copies values from an ancestor
 * dialog when it is switched on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ResponsiveNavigationExtensions
{
    #region NavigateBackCommand

    /// <summary>
    /// Plain back command. It is used in MasterDetailDisplay and Split, and in InlinePaging when
    /// inline paging is forced or no master command is set.
    /// </summary>
    public static readonly DependencyProperty NavigateBackCommandProperty =
        DependencyProperty.RegisterAttached("NavigateBackCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(null, CalculateBackCommand));

    public static void SetNavigateBackCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateBackCommandProperty, value);
    }

    public static ICommand GetNavigateBackCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateBackCommandProperty);
    }
    #endregion
    
    #region NavigateBackToMasterCommand
    
    /// <summary>
    /// Back-to-master command, used only in InlinePaging when ForcedDisplayType is not
    /// InlinePaging. Leaving it null makes that case fall back to NavigateBackCommand.
    /// </summary>
    public static readonly DependencyProperty NavigateBackToMasterCommandProperty =
        DependencyProperty.RegisterAttached("NavigateBackToMasterCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(null, CalculateBackCommand));

    public static void SetNavigateBackToMasterCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateBackToMasterCommandProperty, value);
    }

    public static ICommand GetNavigateBackToMasterCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateBackToMasterCommandProperty);
    }
    #endregion
    
    #region ResponsiveDisplay
    
    /// <summary>
    /// Defaults to MasterDetailDisplay, so a DetailBar with only NavigateBackCommand set gets that
    /// command as its back command as soon as it is assigned.
    /// </summary>
    public static readonly DependencyProperty ResponsiveDisplayProperty =
        DependencyProperty.RegisterAttached("ResponsiveDisplay", typeof(DisplayType), 
            typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(DisplayType.MasterDetailDisplay, CalculateBackCommand));

    public static void SetResponsiveDisplay(UIElement element, DisplayType value)
    {
        element.SetValue(ResponsiveDisplayProperty, value);
    }

    public static DisplayType GetResponsiveDisplay(UIElement element)
    {
        return (DisplayType)element.GetValue(ResponsiveDisplayProperty);
    }
    #endregion
    
    #region NavigateToDetailCommand

    /// <summary>
    /// The change callback attaches the click and key handlers. The handlers fetch the current
    /// value when the event fires, so a later change of command is picked up.
    /// </summary>
    public static readonly DependencyProperty NavigateToDetailCommandProperty =
        DependencyProperty.RegisterAttached("NavigateToDetailCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(null, OnNavigateToDetailCommandChanged));

    public static void SetNavigateToDetailCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateToDetailCommandProperty, value);
    }

    public static ICommand GetNavigateToDetailCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateToDetailCommandProperty);
    }
    
    #endregion
    
    #region ForcedDisplayType

    /// <summary>
    /// Nullable, so null means no forced type. Only InlinePaging is compared, and any other forced
    /// value behaves like null.
    /// </summary>
    public static readonly DependencyProperty ForcedDisplayTypeProperty =
        DependencyProperty.RegisterAttached(
            "ForcedDisplayType",
            typeof(DisplayType?),
            typeof(ResponsiveNavigationExtensions),
            new PropertyMetadata(null, CalculateBackCommand));

    public static void SetForcedDisplayType(DependencyObject element, DisplayType? value)
    {
        element.SetValue(ForcedDisplayTypeProperty, value);
    }

    public static DisplayType? GetForcedDisplayType(DependencyObject element)
    {
        return (DisplayType?)element.GetValue(ForcedDisplayTypeProperty);
    }
    
    #endregion

    #region UseDialogCloseCommand

    /// <summary>
    /// When true, the DetailBar takes the close command and close visibility of the nearest
    /// StandardDialogControl above it in the visual tree. When false, both are cleared.
    /// </summary>
    public static readonly DependencyProperty UseDialogCloseCommandProperty =
        DependencyProperty.RegisterAttached(
            "UseDialogCloseCommand", typeof(bool), typeof(ResponsiveNavigationExtensions),
            new FrameworkPropertyMetadata(false, OnUseDialogCloseCommandChanged));

    public static void SetUseDialogCloseCommand(UIElement element, bool value)
    {
        element.SetValue(UseDialogCloseCommandProperty, value);
    }

    public static bool GetUseDialogCloseCommand(UIElement element)
    {
        return (bool)element.GetValue(UseDialogCloseCommandProperty);
    }

    #endregion

    #region Private members
    
    /// <summary>
    /// Example: ResponsiveDisplay InlinePaging, ForcedDisplayType null and a master command set
    /// gives the master command. With ForcedDisplayType InlinePaging it gives the plain back
    /// command. Elements other than DetailBar are ignored, even though the properties can be
    /// attached to them.
    /// </summary>
    private static void CalculateBackCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DetailBar detailBar)
            return;
        
        var forcedDisplayType = GetForcedDisplayType(detailBar);
        var displayType = GetResponsiveDisplay(detailBar);
        
        switch (displayType)
        {
            // Always performs a plain 'go back' command.
            case DisplayType.MasterDetailDisplay:
            case DisplayType.Split:
                detailBar.BackCommand = GetNavigateBackCommand(detailBar);
                break;
            // Goes back to the master view, unless forced to inline paging,
            // in which case it performs a plain 'go back' command.
            case DisplayType.InlinePaging:
                if (forcedDisplayType == DisplayType.InlinePaging)
                    detailBar.BackCommand = GetNavigateBackCommand(detailBar);
                else
                    detailBar.BackCommand = GetNavigateBackToMasterCommand(detailBar) ?? GetNavigateBackCommand(detailBar);
                break;
            default:
                // A DisplayType value not listed above throws, so a new enum member needs a case
                // here before a DetailBar can use it.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Only ListBoxItem and SideNavigationMenuItem get handlers. On other elements the value is
    /// stored but nothing reacts to it.
    /// </summary>
    private static void OnNavigateToDetailCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ListBoxItem listBoxItem)
        {
            // PreviewMouseDown tunnels, so it runs before child elements inside the item handle
            // the press, and it fires for any mouse button.
            listBoxItem.PreviewMouseDown -= ItemOnPreviewMouseDown;
            listBoxItem.KeyDown          -= ItemOnKeyDown;
            listBoxItem.PreviewMouseDown += ItemOnPreviewMouseDown;
            listBoxItem.KeyDown          += ItemOnKeyDown;
        }
        
        if (d is SideNavigationMenuItem sideNavigationMenuItem)
        {
            sideNavigationMenuItem.PreviewMouseDown -= ItemOnPreviewMouseDown;
            sideNavigationMenuItem.KeyDown          -= ItemOnKeyDown;
            sideNavigationMenuItem.PreviewMouseDown += ItemOnPreviewMouseDown;
            sideNavigationMenuItem.KeyDown          += ItemOnKeyDown;
        }
    }

    private static void ItemOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        NavigateToDetail(sender);
    }
    
    private static void ItemOnKeyDown(object sender, KeyEventArgs e)
    {
        // Enter and Space navigate; other keys leave the event untouched.
        if (e.Key is Key.Enter or Key.Space)
            NavigateToDetail(sender);
    }

    private static void NavigateToDetail(object sender)
    {
        if (sender is FrameworkElement fe)
        {
            var command = GetNavigateToDetailCommand(fe);
            // The item's DataContext is the argument to both CanExecute and Execute. When
            // CanExecute is false nothing runs and the item's selection stays as it was.
            if (command != null && command.CanExecute(fe.DataContext))
            {
                command.Execute(fe.DataContext);

                // Selection is set only after Execute has been called.
                if (fe is ListBoxItem listBoxItem)
                    listBoxItem.IsSelected = true;

                if (fe is SideNavigationMenuItem sideNavigationMenuItem)
                    sideNavigationMenuItem.IsSelected = true;
                    
            }
        }
    }

    private static void OnUseDialogCloseCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not DetailBar detailBar)
            return;

        // The ancestor is looked up when the value changes, or on Loaded if the DetailBar is not
        // yet inside the dialog's visual tree at that moment. The dialog's current values are
        // assigned once, not bound.
        if ((bool)e.NewValue)
        {
            if (!TryUseDialogClose(detailBar))
            {
                detailBar.Loaded -= DetailBarOnLoaded;
                detailBar.Loaded += DetailBarOnLoaded;
            }
        }
        else
        {
            // Turning the option off drops the command and collapses CloseVisible, whatever was
            // copied before.
            detailBar.CloseCommand = null;
            detailBar.CloseVisible = Visibility.Collapsed;
        }
    }

    private static void DetailBarOnLoaded(object sender, RoutedEventArgs e)
    {
        var detailBar = (DetailBar)sender;
        detailBar.Loaded -= DetailBarOnLoaded;
        if (GetUseDialogCloseCommand(detailBar))
            TryUseDialogClose(detailBar);
    }

    private static bool TryUseDialogClose(DetailBar detailBar)
    {
        // Look for a dialog.
        var dialog = UIHelper.FindVisualParent<StandardDialogControl>(detailBar);
        if (dialog == null)
            return false;

        // If found, hook it up to the detail bar.
        detailBar.CloseCommand = dialog.CloseCommand;
        detailBar.CloseVisible = dialog.CloseVisible;
        return true;
    }
    
    #endregion
}
