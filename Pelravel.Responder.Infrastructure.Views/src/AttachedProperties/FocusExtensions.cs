/*
 * Moves keyboard focus for screens. FocusOnLoad and FocusFirst each wait, by watching the three
 * matching events, until the element is loaded, visible and enabled. Then they unsubscribe and act
 * once: FocusOnLoad focuses the element itself, and FocusFirst moves focus to the next element in
 * tab order. Because the waits are one-shot, later visibility or enabled changes do not move focus
 * again unless the property is set anew. The Move helpers shift focus in a direction only while
 * focus sits inside a given parent.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static partial class FocusExtensions
{
    #region FocusOnLoad Property

    public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.RegisterAttached(
        "FocusOnLoad", typeof(bool), typeof(FocusExtensions), new FrameworkPropertyMetadata(false, OnFocusOnLoadChanged));

    public static void SetFocusOnLoad(UIElement element, bool value)
    {
        element.SetValue(FocusOnLoadProperty, value);
    }

    public static bool GetFocusOnLoad(UIElement element)
    {
        return (bool)element.GetValue(FocusOnLoadProperty);
    }

    private static void OnFocusOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            // Old handlers are removed first, so setting the property to true again never doubles
            // them, and setting it to false cancels a pending focus.
            element.Loaded -= ElementOnLoaded;
            element.IsVisibleChanged -= ElementOnVisibilityChanged;
            element.IsEnabledChanged -= ElementOnIsEnabledChanged;

            if ((bool)e.NewValue)
            {
                element.Loaded += ElementOnLoaded;
                element.IsVisibleChanged += ElementOnVisibilityChanged;
                element.IsEnabledChanged += ElementOnIsEnabledChanged;
                // Also tried at once, because an element that is already loaded, visible and
                // enabled may never raise the three events again.
                TryFocusElement(element);
            }
        }
    }

    private static void ElementOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TryFocusElement(sender as FrameworkElement);
    }

    private static void ElementOnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TryFocusElement(sender as FrameworkElement);
    }

    private static void ElementOnLoaded(object sender, RoutedEventArgs e)
    {
        TryFocusElement(sender as FrameworkElement);
    }

    private static void TryFocusElement(FrameworkElement fe)
    {
        // All three conditions must hold. A null sender, possible from the handlers' as-casts,
        // fails the pattern and is skipped.
        if (fe is { IsLoaded: true, IsVisible: true, IsEnabled: true })
        {
            // Unsubscribing here makes the focus one-shot: the element is focused only at its
            // first ready moment.
            fe.Loaded -= ElementOnLoaded;
            fe.IsVisibleChanged -= ElementOnVisibilityChanged;
            fe.IsEnabledChanged -= ElementOnIsEnabledChanged;
            // Posted at Background priority so it runs after pending layout and rendering work.
            // SetMainFocusElement checks the same three conditions again because they can change
            // before the posted call runs.
            fe.Dispatcher.BeginInvoke(new Action(() => fe.SetMainFocusElement()), DispatcherPriority.Background);
        }
    }

    #endregion

    #region FocusFirst Property

    public static readonly DependencyProperty FocusFirstProperty = DependencyProperty.RegisterAttached(
        "FocusFirst", typeof(bool), typeof(FocusExtensions), new FrameworkPropertyMetadata(false, OnFocusFirstChanged));

    public static void SetFocusFirst(UIElement element, bool value)
    {
        element.SetValue(FocusFirstProperty, value);
    }

    public static bool GetFocusFirst(UIElement element)
    {
        return (bool)element.GetValue(FocusFirstProperty);
    }

    private static void OnFocusFirstChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            element.Loaded -= FocusFirstElementOnLoaded;
            element.IsVisibleChanged -= FocusFirstElementOnVisibilityChanged;
            element.IsEnabledChanged -= FocusFirstElementOnIsEnabledChanged;

            if ((bool)e.NewValue)
            {
                element.Loaded += FocusFirstElementOnLoaded;
                element.IsVisibleChanged += FocusFirstElementOnVisibilityChanged;
                element.IsEnabledChanged += FocusFirstElementOnIsEnabledChanged;
                TryFocusFirstElement(element);
            }
        }
    }

    private static void FocusFirstElementOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TryFocusFirstElement(sender as FrameworkElement);
    }

    private static void FocusFirstElementOnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TryFocusFirstElement(sender as FrameworkElement);
    }

    private static void FocusFirstElementOnLoaded(object sender, RoutedEventArgs e)
    {
        TryFocusFirstElement(sender as FrameworkElement);
    }

    /// <summary>
    /// Uses the same readiness check and one-shot unsubscription as TryFocusElement, but is public,
    /// so code can request the FocusFirst behaviour directly.
    /// </summary>
    public static void TryFocusFirstElement(FrameworkElement fe)
    {
        if (fe is { IsLoaded: true, IsVisible: true, IsEnabled: true })
        {
            fe.Loaded -= FocusFirstElementOnLoaded;
            fe.IsVisibleChanged -= FocusFirstElementOnVisibilityChanged;
            fe.IsEnabledChanged -= FocusFirstElementOnIsEnabledChanged;
            DispatchFocusFirstElement(fe);
        }
    }

    public static void FocusFirstElement(this FrameworkElement fe)
    {
        // Next traversal from the element moves focus to the next focusable element in tab order,
        // which for a container is normally its first focusable child. A null element does
        // nothing.
        fe?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    /// <summary>
    /// Runs FocusFirstElement once the dispatcher is idle, after pending layout and loading.
    /// </summary>
    public static void DispatchFocusFirstElement(this FrameworkElement fe)
        => fe?.Dispatcher.BeginInvoke(new Action(fe.FocusFirstElement), DispatcherPriority.Background);

    #endregion

    #region Global Focus

    public static void SetMainFocusElement(this FrameworkElement inputElement)
    {
        if (inputElement.CanFocus())
        {
            inputElement.Focus();
        }
    }

    public static void DispatchSetMainFocusElement(this FrameworkElement inputElement)
        => inputElement?.Dispatcher.BeginInvoke(new Action(inputElement.SetMainFocusElement), DispatcherPriority.Background);

    public static bool CanFocus(this FrameworkElement inputElement)
    {
        return inputElement is { IsVisible: true, IsEnabled: true, IsLoaded: true };
    }

    #endregion

    #region Internal Focus

    public static void MoveInternalFocusLeft(this UIElement parent)
    {
        MoveInternalFocus(parent, FocusNavigationDirection.Left);
    }

    public static void MoveInternalFocusRight(this UIElement parent)
    {
        MoveInternalFocus(parent, FocusNavigationDirection.Right);
    }

    public static void MoveInternalFocusUp(this UIElement parent)
    {
        MoveInternalFocus(parent, FocusNavigationDirection.Up);
    }

    public static void MoveInternalFocusDown(this UIElement parent)
    {
        MoveInternalFocus(parent, FocusNavigationDirection.Down);
    }

    public static void MoveInternalFocus(this UIElement parent, FocusNavigationDirection direction)
    {
        // The move starts from the element that has keyboard focus, not from parent. When focus is
        // outside parent, or nothing has focus, the call does nothing. For example, with focus in
        // a text box inside a form grid, MoveInternalFocusRight on the grid moves focus to the
        // control to its right.
        var focusedElement = Keyboard.FocusedElement as UIElement;
        if (focusedElement != null && parent.IsKeyboardFocusWithin)
        {
            focusedElement.MoveFocus(new TraversalRequest(direction));
        }
    }

    #endregion
}
