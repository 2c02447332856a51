/*
 * Pairs a width threshold with a storyboard that can be begun on, or removed from, a target
 * element. Storyboard is the XAML content, so an element written inside a breakpoint becomes its
 * animation.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

[ContentProperty(nameof(Storyboard))]
public class AdaptiveVisualStateBreakpoint : DependencyObject
{
    /// <summary>
    /// The default is NaN, and NaN &gt;= any width is false, so a breakpoint left without a Width
    /// is never chosen.
    /// </summary>
    public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(nameof(Width), typeof(double), typeof(AdaptiveVisualStateBreakpoint), new PropertyMetadata(double.NaN));
    public static readonly DependencyProperty StoryboardProperty = DependencyProperty.Register(nameof(Storyboard), typeof(Storyboard), typeof(AdaptiveVisualStateBreakpoint), new PropertyMetadata(null));

    public double Width
    {
        get { return (double)GetValue(WidthProperty); }
        set { SetValue(WidthProperty, value); }
    }

    public Storyboard? Storyboard
    {
        get { return (Storyboard?)GetValue(StoryboardProperty); }
        set { SetValue(StoryboardProperty, value); }
    }

    /// <summary>
    /// The storyboard begins as controllable, which lets Stop's Remove call undo it later on the
    /// same element.
    /// </summary>
    public void Run(FrameworkElement frameworkElement) => Storyboard?.Begin(frameworkElement, true);

    public void Stop(FrameworkElement frameworkElement) => Storyboard?.Remove(frameworkElement);
}
