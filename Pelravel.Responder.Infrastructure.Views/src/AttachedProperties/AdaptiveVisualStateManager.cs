/*
 * Exposes an attached Breakpoints property so XAML can hang a breakpoint set on an element.
 * Assigning it makes that element the set's Source, which starts the size tracking.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class AdaptiveVisualStateManager
{
    public static readonly DependencyProperty BreakpointsProperty = DependencyProperty.RegisterAttached("Breakpoints", typeof(AdaptiveVisualStateBreakpoints), typeof(AdaptiveVisualStateManager), new FrameworkPropertyMetadata(null, OnBreakpointsChanged));

    public static void SetBreakpoints(UIElement element, AdaptiveVisualStateBreakpoints value)
    {
        element.SetValue(BreakpointsProperty, value);
    }
    public static AdaptiveVisualStateBreakpoints? GetBreakpoints(UIElement element)
    {
        return (AdaptiveVisualStateBreakpoints?)element.GetValue(BreakpointsProperty);
    }
    
    private static void OnBreakpointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement frameworkElement)
        {
            // A Source that was set explicitly is kept, so the set can follow another element's
            // size. A UIElement that is not a FrameworkElement gets no Source here.
            if (e.NewValue is AdaptiveVisualStateBreakpoints breakpoints && breakpoints.Source == null)
            {
                breakpoints.Source = frameworkElement;
            }
        }
    }
}
