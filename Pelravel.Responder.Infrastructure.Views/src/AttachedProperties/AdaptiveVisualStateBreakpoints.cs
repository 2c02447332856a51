/*
 * Watches one source element and applies the breakpoint that matches its rendered width whenever
 * the element is loaded, becomes visible or changes size. Setting Source moves the event
 * subscriptions from the old element to the new one and evaluates at once, and all three handlers
 * lead into the same evaluation step. The chosen breakpoint is remembered, so a storyboard starts
 * only when the matching breakpoint changes. When no breakpoint is wide enough, every storyboard
 * is removed.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

[ContentProperty(nameof(Breakpoints))]
public class AdaptiveVisualStateBreakpoints : DependencyObject
{
    private FreezableCollection<AdaptiveVisualStateBreakpoint> _breakpoints;
    private AdaptiveVisualStateBreakpoint? _currentBreakpoint;

    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(FrameworkElement), typeof(AdaptiveVisualStateBreakpoints), new PropertyMetadata(null, OnSourceChanged));
    
    public FrameworkElement? Source
    {
        get { return (FrameworkElement?)GetValue(SourceProperty); }
        set { SetValue(SourceProperty, value); }
    }

    /// <summary>
    /// The list is created on first access, and because it is the content property, breakpoints
    /// written inline in XAML are added through it.
    /// </summary>
    public IList Breakpoints => _breakpoints ??= [];

    private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AdaptiveVisualStateBreakpoints breakpoints)
        {
            breakpoints.OnSourceChanged(e.OldValue as FrameworkElement, e.NewValue as FrameworkElement);
        }
    }

    private void OnSourceChanged(FrameworkElement? oldValue, FrameworkElement? newValue)
    {
        if (oldValue != null)
        {
            oldValue.SizeChanged -= FrameworkElementOnSizeChanged;
            oldValue.IsVisibleChanged -= FrameworkElementOnIsVisibleChanged;
            oldValue.Loaded -= FrameworkElementOnLoaded;
        }

        if (newValue != null)
        {
            newValue.SizeChanged += FrameworkElementOnSizeChanged;
            newValue.IsVisibleChanged += FrameworkElementOnIsVisibleChanged;
            newValue.Loaded += FrameworkElementOnLoaded;
            // This evaluates right away, but it does nothing until the element is loaded and
            // visible; the Loaded handler then covers that case.
            SetBreakpoint(newValue);
        };
    }

    private void FrameworkElementOnLoaded(object sender, RoutedEventArgs e) => SetBreakpoint((FrameworkElement)sender);

    private void FrameworkElementOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) => SetBreakpoint((FrameworkElement)sender);

    private void FrameworkElementOnSizeChanged(object sender, SizeChangedEventArgs e) => SetBreakpoint((FrameworkElement)sender);

    private void SetBreakpoint(FrameworkElement frameworkElement)
    {
        if (frameworkElement.IsLoaded && frameworkElement.IsVisible)
        {
            var breakpoint = DetermineCurrentBreakpoint(frameworkElement.RenderSize);

            // DependencyObject equality is by reference, so resizing within the same range leaves
            // the running storyboard untouched.
            if (!Equals(_currentBreakpoint, breakpoint))
            {
                if (breakpoint == null)
                {
                    _breakpoints.ForEach(x => x.Stop(frameworkElement));
                }
                else
                {
                    breakpoint.Run(frameworkElement);
                }
                _currentBreakpoint = breakpoint;
            }
        }
    }

    private AdaptiveVisualStateBreakpoint? DetermineCurrentBreakpoint(Size size)
    {
        // Picks the narrowest breakpoint that is at least as wide as the element: with widths 600
        // and 1000, a width of 800 gives 1000, 500 gives 600, and 1200 gives null.
        return _breakpoints.OrderBy(x => x.Width).FirstOrDefault(x => x.Width >= size.Width);
    }
}
