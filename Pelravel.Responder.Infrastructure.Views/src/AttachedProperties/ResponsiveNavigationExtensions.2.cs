/*
 * Connects responsive master/detail navigation to controls through attached properties.
 * NavigateBackCommand, NavigateBackToMasterCommand and ResponsiveDisplay share one change
 * callback. Setting any of them on a DetailBar recomputes its BackCommand from the current display
 * type. Setting NavigateToDetailCommand on a ListBoxItem or SideNavigationMenuItem hooks mouse and
 * key handlers to that item. The handlers read the item's current command when the event fires,
 * run it with the item's DataContext, and then select the item.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ResponsiveNavigationExtensions
{
    public static readonly DependencyProperty NavigateBackCommandProperty =
        DependencyProperty.RegisterAttached("NavigateBackCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(default(ICommand), CalculateBackCommand));

    public static void SetNavigateBackCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateBackCommandProperty, value);
    }

    public static ICommand GetNavigateBackCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateBackCommandProperty);
    }

    public static readonly DependencyProperty NavigateBackToMasterCommandProperty =
        DependencyProperty.RegisterAttached("NavigateBackToMasterCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(default(ICommand), CalculateBackCommand));

    public static void SetNavigateBackToMasterCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateBackToMasterCommandProperty, value);
    }

    public static ICommand GetNavigateBackToMasterCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateBackToMasterCommandProperty);
    }

    /// <summary>
    /// Change callbacks do not run for the default value. A DetailBar that never has any of these
    /// three properties set never gets a BackCommand from this class.
    /// </summary>
    public static readonly DependencyProperty ResponsiveDisplayProperty =
        DependencyProperty.RegisterAttached("ResponsiveDisplay", typeof(DisplayType), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(DisplayType.Phone, CalculateBackCommand));

    public static void SetResponsiveDisplay(UIElement element, DisplayType value)
    {
        element.SetValue(ResponsiveDisplayProperty, value);
    }

    public static DisplayType GetResponsiveDisplay(UIElement element)
    {
        return (DisplayType)element.GetValue(ResponsiveDisplayProperty);
    }

    public static readonly DependencyProperty NavigateToDetailCommandProperty =
        DependencyProperty.RegisterAttached("NavigateToDetailCommand", typeof(ICommand), typeof(ResponsiveNavigationExtensions), new FrameworkPropertyMetadata(default(ICommand), OnNavigateToDetailCommandChanged));

    public static void SetNavigateToDetailCommand(UIElement element, ICommand value)
    {
        element.SetValue(NavigateToDetailCommandProperty, value);
    }

    public static ICommand GetNavigateToDetailCommand(UIElement element)
    {
        return (ICommand)element.GetValue(NavigateToDetailCommandProperty);
    }

    /// <summary>
    /// In Landscape the master command is preferred. If NavigateBackToMasterCommand is null, the
    /// result falls back to NavigateBackCommand. In Phone and Tablet only NavigateBackCommand is
    /// used.
    /// </summary>
    private static void CalculateBackCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DetailBar detailBar)
        {
            switch (GetResponsiveDisplay(detailBar))
            {
                case DisplayType.Phone:
                case DisplayType.Tablet:
                    detailBar.BackCommand = GetNavigateBackCommand(detailBar);
                    break;
                case DisplayType.Landscape:
                    detailBar.BackCommand = GetNavigateBackToMasterCommand(detailBar) ?? GetNavigateBackCommand(detailBar);
                    break;
                default:
                    // A DisplayType value outside the three handled cases throws from inside the
                    // property change.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private static void OnNavigateToDetailCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ListBoxItem listBoxItem)
        {
            // The callback runs every time the command changes. Removing each handler before
            // adding it keeps at most one subscription per item. The handlers stay attached even
            // when the command is set to null; NavigateToDetail then does nothing.
            listBoxItem.PreviewMouseDown -= ItemOnPreviewMouseDown;
            listBoxItem.PreviewMouseDown += ItemOnPreviewMouseDown;
            listBoxItem.KeyDown -= ItemOnKeyDown;
            listBoxItem.KeyDown += ItemOnKeyDown;
        }

        if (d is SideNavigationMenuItem sideNavigationMenuItem)
        {
            sideNavigationMenuItem.PreviewMouseDown -= ItemOnPreviewMouseDown;
            sideNavigationMenuItem.PreviewMouseDown += ItemOnPreviewMouseDown;
            sideNavigationMenuItem.KeyDown -= ItemOnKeyDown;
            sideNavigationMenuItem.KeyDown += ItemOnKeyDown;
        }
    }

    /// <summary>
    /// No check is made on which mouse button was pressed, so any button triggers navigation. The
    /// tunnelling Preview event reaches the item before the item's own handling.
    /// </summary>
    private static void ItemOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        NavigateToDetail(sender);
    }

    private static void ItemOnKeyDown(object sender, KeyEventArgs e)
    {
        // Only Space and Enter navigate; every other key is ignored.
        if (e.Key == Key.Space || e.Key == Key.Enter)
            NavigateToDetail(sender);
    }

    private static void NavigateToDetail(object sender)
    {
        if (sender is FrameworkElement element)
        {
            var command = GetNavigateToDetailCommand(element);

            // The element's DataContext is passed as the parameter to both CanExecute and Execute.
            if (command != null && command.CanExecute(element.DataContext))
            {
                command.Execute(element.DataContext);

                // The item is selected only after the command has run. When CanExecute returns
                // false, selection is left unchanged.
                if (element is ListBoxItem listBoxItem)
                    listBoxItem.IsSelected = true;

                if (element is SideNavigationMenuItem sideNavigationMenuItem)
                    sideNavigationMenuItem.IsSelected = true;
            }
        }
    }
}
