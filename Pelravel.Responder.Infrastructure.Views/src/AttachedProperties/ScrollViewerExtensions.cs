/*
 * Scrolls a ScrollViewer smoothly by animating an attached double whose change callback calls
 * ScrollToVerticalOffset. This is needed because the viewer's own VerticalOffset is read-only and
 * cannot be an animation target. AnimateScroll builds a one-child Storyboard over that property
 * and runs an optional callback when it ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ScrollViewerExtensions
{
    /// <summary>
    /// Duration of every scroll animation.
    /// </summary>
    private const double AnimationMilliseconds = 80.0;
    
    #region AnimatedVerticalOffset
    
    public static readonly DependencyProperty AnimatedVerticalOffsetProperty =
        DependencyProperty.RegisterAttached("AnimatedVerticalOffset", typeof(double), 
            typeof(ScrollViewerExtensions), new UIPropertyMetadata(0.0, OnAnimatedVerticalOffsetChanged));

    /// <summary>
    /// Every animated frame lands here and moves the viewer to the interpolated offset.
    /// </summary>
    private static void OnAnimatedVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ScrollViewer sv)
            sv.ScrollToVerticalOffset((double)e.NewValue);
    }
    
    public static void SetAnimatedVerticalOffset(UIElement element, double value)
    {
        element.SetValue(AnimatedVerticalOffsetProperty, value);
    }

    public static double GetAnimatedVerticalOffset(UIElement element)
    {
        return (double)element.GetValue(AnimatedVerticalOffsetProperty);
    }
    
    #endregion

    /// <summary>
    /// Example: at offset 120, a call with 300 animates from 120 to 300 over 80 ms and then runs
    /// completeAction. A call with 120 runs the callback at once, without animating.
    /// </summary>
    public static void AnimateScroll(this ScrollViewer scrollViewer, double verticalOffset, Action? completeAction = null)
    {
        // Flushes pending layout so VerticalOffset, used as the animation start and in the
        // equality test, is current.
        scrollViewer.UpdateLayout();
        
        // Exact double comparison, so any difference, however small, starts an animation.
        if (!Equals(verticalOffset, scrollViewer.VerticalOffset))
        {
            var animation = new DoubleAnimation
            {
                From = scrollViewer.VerticalOffset,
                To = verticalOffset,
                Duration = new Duration(TimeSpan.FromMilliseconds(AnimationMilliseconds))
            };

            var storyboard = new Storyboard { Children = { animation } };
            
            Storyboard.SetTarget(animation, scrollViewer);
            Storyboard.SetTargetProperty(animation, new PropertyPath(AnimatedVerticalOffsetProperty));
            
            // Layout is updated before the callback so it sees the final offset, and again after
            // so that changes it makes are measured straight away.
            storyboard.Completed += (_, _) =>
            {
                scrollViewer.UpdateLayout();
                completeAction?.Invoke();
                scrollViewer.UpdateLayout();
            };
            storyboard.Begin();
        }
        else
        {
            completeAction?.Invoke();            
        }
    }
}
