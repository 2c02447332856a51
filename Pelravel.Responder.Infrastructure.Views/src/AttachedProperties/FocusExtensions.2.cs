/*
 * Two attached boolean switches move keyboard focus once an element is ready. FocusOnLoad focuses
 * the element itself, and FocusFirst hands the element to DispatchFocusFirstElement. Setting
 * either switch to true subscribes to Loaded, IsVisibleChanged and IsEnabledChanged, then tries
 * once straight away. Each of those events retries, and the first attempt that finds the element
 * loaded, visible and enabled detaches all three handlers, so focus is taken only once per
 * switch-on. Extension helpers also test whether an element can take focus and move focus in a
 * direction inside a container.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static partial class FocusExtensions
{
    public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.RegisterAttached("FocusOnLoad", typeof(bool), typeof(FocusExtensions), new FrameworkPropertyMetadata(defaultValue: false, OnFocusOnLoadChanged));
    public static void SetFocusOnLoad(UIElement element, bool value) => element.SetValue(FocusOnLoadProperty, value);
    public static bool GetFocusOnLoad(UIElement element) => (bool)element.GetValue(FocusOnLoadProperty);

    /// <summary>
    /// Handlers are always detached first, so setting false stops pending attempts and setting true
    /// from this callback never leaves duplicate subscriptions.
    /// </summary>
    private static void OnFocusOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement view) return;

        view.Loaded -= ElementOnLoaded;
        view.IsVisibleChanged -= ElementOnVisibilityChanged;
        view.IsEnabledChanged -= ElementOnIsEnabledChanged;

        if ((bool)e.NewValue)
        {
            view.Loaded += ElementOnLoaded;
            view.IsVisibleChanged += ElementOnVisibilityChanged;
            view.IsEnabledChanged += ElementOnIsEnabledChanged;
            // An element that is already loaded, visible and enabled raises none of these events
            // again, so the attempt must also happen here.
            TryFocusElement(view);
        }
    }

    private static void ElementOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) => TryFocusElement(sender as FrameworkElement);
    private static void ElementOnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e) => TryFocusElement(sender as FrameworkElement);
    private static void ElementOnLoaded(object sender, RoutedEventArgs e) => TryFocusElement(sender as FrameworkElement);

    private static void TryFocusElement(FrameworkElement? fe)
    {
        // A null argument, from a sender that is not a FrameworkElement, fails this pattern and
        // nothing happens.
        if (fe is { IsLoaded: true, IsVisible: true, IsEnabled: true })
        {
            // Detaching makes focusing one-shot: later visibility or enabled toggles do not take
            // focus again until the property goes back to false and then to true.
            fe.Loaded -= ElementOnLoaded;
            fe.IsVisibleChanged -= ElementOnVisibilityChanged;
            fe.IsEnabledChanged -= ElementOnIsEnabledChanged;

            // Focus is queued at Background priority, so it runs after pending higher-priority
            // dispatcher work such as layout. SetMainFocusElement checks the state again because
            // it may change before the queued call runs.
            fe.Dispatcher.BeginInvoke(new Action(() => SetMainFocusElement(fe)), DispatcherPriority.Background);
        }
    }

    public static readonly DependencyProperty FocusFirstProperty = DependencyProperty.RegisterAttached("FocusFirst", typeof(bool), typeof(FocusExtensions), new FrameworkPropertyMetadata(defaultValue: false, OnFocusFirstChanged));
    public static void SetFocusFirst(UIElement element, bool value) => element.SetValue(FocusFirstProperty, value);
    public static bool GetFocusFirst(UIElement element) => (bool)element.GetValue(FocusFirstProperty);
    private static void OnFocusFirstChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe) return;

        fe.Loaded -= FocusFirstElementOnLoaded;
        fe.IsVisibleChanged -= FocusFirstElementOnVisibilityChanged;
        fe.IsEnabledChanged -= FocusFirstElementOnIsEnabledChanged;

        if ((bool)e.NewValue)
        {
            fe.Loaded += FocusFirstElementOnLoaded;
            fe.IsVisibleChanged += FocusFirstElementOnVisibilityChanged;
            fe.IsEnabledChanged += FocusFirstElementOnIsEnabledChanged;
            // As with FocusOnLoad, an element that is already ready gets one immediate attempt
            // here.
            TryFocusFirstElement(fe);
        }
    }
    private static void FocusFirstElementOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) => TryFocusFirstElement(sender as FrameworkElement);
    private static void FocusFirstElementOnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e) => TryFocusFirstElement(sender as FrameworkElement);
    private static void FocusFirstElementOnLoaded(object sender, RoutedEventArgs e) => TryFocusFirstElement(sender as FrameworkElement);

    /// <summary>
    /// This is the same readiness test as TryFocusElement but public, so callers can trigger it
    /// directly; it still removes the FocusFirst handlers before dispatching.
    /// </summary>
    public static void TryFocusFirstElement(FrameworkElement? fe)
    {
        if (fe is { IsLoaded: true, IsVisible: true, IsEnabled: true })
        {
            fe.Loaded -= FocusFirstElementOnLoaded;
            fe.IsVisibleChanged -= FocusFirstElementOnVisibilityChanged;
            fe.IsEnabledChanged -= FocusFirstElementOnIsEnabledChanged;

            DispatchFocusFirstElement(fe);
        }
    }

    /// <summary>
    /// The traversal request starts from fe itself, so focus moves to the next element in tab order
    /// relative to it. The null-conditional turns a null receiver into a no-op.
    /// </summary>
    public static void FocusFirstElement(this FrameworkElement fe) => fe?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

    public static void SetMainFocusElement(this FrameworkElement inputElement)
    {
        // The element may have been hidden, disabled or unloaded between queueing and running, so
        // it is checked again.
        if (CanFocus(inputElement))
        {
            inputElement.Focus();
        }
    }

    public static bool CanFocus(this FrameworkElement inputElement)
    {
        return inputElement is { IsVisible: true, IsEnabled: true, IsLoaded: true };
    }


    public static void MoveInternalFocusLeft(this UIElement parent) => parent.MoveInternalFocus(FocusNavigationDirection.Left);
    public static void MoveInternalFocusRight(this UIElement parent) => parent.MoveInternalFocus(FocusNavigationDirection.Right);
    public static void MoveInternalFocusUp(this UIElement parent) => parent.MoveInternalFocus(FocusNavigationDirection.Up);
    public static void MoveInternalFocusDown(this UIElement parent) => parent.MoveInternalFocus(FocusNavigationDirection.Down);
    /// <summary>
    /// Focus moves from the currently focused element, not from parent, and only while that element
    /// lies inside parent; for example, MoveInternalFocusLeft on a panel does nothing while focus
    /// is elsewhere.
    /// </summary>
    public static void MoveInternalFocus(this UIElement parent, FocusNavigationDirection direction)
    {
        // Keyboard.FocusedElement can be null or a non-UIElement, and in either case nothing
        // moves.
        if (Keyboard.FocusedElement is not UIElement focusedElement) return;
        if (!parent.IsKeyboardFocusWithin) return;
        focusedElement.MoveFocus(new TraversalRequest(direction));
    }
}
