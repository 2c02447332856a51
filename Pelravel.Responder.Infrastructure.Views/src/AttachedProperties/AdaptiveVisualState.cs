/*
 * Switches storyboards on an element as its rendered width crosses declared breakpoints. Setting
 * the attached Breakpoints property makes the element the Source of an
 * AdaptiveVisualStateBreakpoints. That object listens to the Source's size, visibility and load
 * events, picks the narrowest breakpoint that still fits the width, and begins its storyboard.
 * When the width exceeds every breakpoint, all storyboards are removed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

/// <summary>
/// One width threshold and the storyboard applied while it is the chosen breakpoint. Width defaults
/// to NaN, and every comparison with NaN is false, so a breakpoint without a Width is never chosen.
/// </summary>
[ContentProperty("Storyboard")]
public class AdaptiveVisualStateBreakpoint
  : DependencyObject
{
  public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(nameof(Width)
                                                                                       , typeof(double)
                                                                                       , typeof(AdaptiveVisualStateBreakpoint)
                                                                                       , new PropertyMetadata(double.NaN));

  public static readonly DependencyProperty StoryboardProperty = DependencyProperty.Register(nameof(Storyboard)
                                                                                           , typeof(Storyboard)
                                                                                           , typeof(AdaptiveVisualStateBreakpoint)
                                                                                           , new PropertyMetadata(null));

  public double Width
  {
    get => (double)GetValue(WidthProperty);
    set => SetValue(WidthProperty, value);
  }

  public Storyboard Storyboard
  {
    get => (Storyboard)GetValue(StoryboardProperty);
    set => SetValue(StoryboardProperty, value);
  }

  public void Run(FrameworkElement frameworkElement)
  {
    // Begins the storyboard as controllable so that Stop can later remove it from this same
    // element.
    Storyboard?.Begin(frameworkElement, true);
  }

  /// <summary>
  /// Remove stops the storyboard on the element and drops its animated values, so the properties
  /// fall back to their non-animated values.
  /// </summary>
  public void Stop(FrameworkElement frameworkElement)
    => Storyboard?.Remove(frameworkElement);
}

/// <summary>
/// Holds the breakpoints declared as XAML content and the element whose width selects among them.
/// _currentBreakpoint remembers the last one applied, so an unchanged selection does nothing.
/// </summary>
[ContentProperty("Breakpoints")]
public class AdaptiveVisualStateBreakpoints
  : DependencyObject
{
  public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source)
                                                                                       , typeof(FrameworkElement)
                                                                                       , typeof(AdaptiveVisualStateBreakpoints)
                                                                                       , new PropertyMetadata(null, OnSourceChanged));

  private AdaptiveVisualStateBreakpoint _currentBreakpoint = null;
  private FreezableCollection<AdaptiveVisualStateBreakpoint> _breakpoints = null;

  public FrameworkElement Source
  {
    get => (FrameworkElement)GetValue(SourceProperty);
    set => SetValue(SourceProperty, value);
  }

  public System.Collections.IList Breakpoints
    => _breakpoints ??= new FreezableCollection<AdaptiveVisualStateBreakpoint>();

  private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    if (d is AdaptiveVisualStateBreakpoints breakpoints)
    {
      breakpoints.OnSourceChanged(e.OldValue as FrameworkElement, e.NewValue as FrameworkElement);
    }
  }

  /// <summary>
  /// Moves the event subscriptions from the old element to the new one, so only one element drives
  /// selection, then evaluates the new element at once.
  /// </summary>
  private void OnSourceChanged(FrameworkElement oldValue, FrameworkElement newValue)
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

      SetBreakpoint(newValue);
    }
  }

  private void FrameworkElementOnLoaded(object sender, RoutedEventArgs e)
  {
    SetBreakpoint((FrameworkElement)sender);
  }

  private void FrameworkElementOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
  {
    SetBreakpoint((FrameworkElement)sender);
  }

  private void FrameworkElementOnSizeChanged(object sender, SizeChangedEventArgs e)
  {
    SetBreakpoint((FrameworkElement)sender);
  }

  private void SetBreakpoint(FrameworkElement frameworkElement)
  {
    // RenderSize is read only from a loaded, visible element. Otherwise nothing changes, and the
    // Loaded or IsVisibleChanged handler tries again later.
    if (!frameworkElement.IsLoaded ||
        !frameworkElement.IsVisible)
    {
      return;
    }

    AdaptiveVisualStateBreakpoint currentBreakpoint = DetermineCurrentBreakpoint((frameworkElement).RenderSize);

    // Returning when the breakpoint is unchanged keeps a running storyboard from restarting on
    // every size change.
    if (object.Equals(_currentBreakpoint, currentBreakpoint))
    {
      return;
    }

    if (currentBreakpoint is null)
    {
      // No breakpoint fits, which means the width is above every threshold, so every storyboard is
      // removed.
      _breakpoints.ForEach(x => x.Stop(frameworkElement));
    }
    else
    {
      currentBreakpoint.Run(frameworkElement);
    }

    _currentBreakpoint = currentBreakpoint;
  }

  /// <summary>
  /// Sorts ascending by Width and takes the first breakpoint whose Width is at least the rendered
  /// width. With breakpoints at 600 and 1000, a width of 750 selects 1000, 500 selects 600, and
  /// 1200 selects none. Equal widths keep declaration order because OrderBy is stable.
  /// </summary>
  private AdaptiveVisualStateBreakpoint DetermineCurrentBreakpoint(Size size)
    => _breakpoints.OrderBy(x => x.Width).FirstOrDefault(x => x.Width >= size.Width);
}

public static class AdaptiveVisualStateManager
{
  public static readonly DependencyProperty BreakpointsProperty = DependencyProperty.RegisterAttached("Breakpoints", typeof(AdaptiveVisualStateBreakpoints), typeof(AdaptiveVisualStateManager), new FrameworkPropertyMetadata(null, OnBreakpointsChanged));

  public static void SetBreakpoints(UIElement element, AdaptiveVisualStateBreakpoints value)
    => element.SetValue(BreakpointsProperty, value);

  public static AdaptiveVisualStateBreakpoints GetBreakpoints(UIElement element)
    => (AdaptiveVisualStateBreakpoints)element.GetValue(BreakpointsProperty);

  private static void OnBreakpointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    // The element becomes the Source only when no Source was set, so an explicit Source can point
    // the breakpoints at another element's width.
    if (d is FrameworkElement fe &&
        e.NewValue is AdaptiveVisualStateBreakpoints breakpoints &&
        breakpoints.Source is null)
    {
      breakpoints.Source = fe;
    }
  }
}
