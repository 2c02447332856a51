/*
 * Animates a ScrollViewer's vertical scroll. VerticalOffset itself has no setter, so the
 * storyboard animates an attached double property instead. That property's change callback
 * forwards each animated value to ScrollToVerticalOffset. AnimateScroll runs an 80 ms animation
 * from the current offset to the target, then invokes an optional callback. If no scroll is
 * needed, the callback runs immediately.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ScrollViewerExtensions
{
    private const double AnimationMilliseconds = 80.0;

    /// <summary>
    /// 0D keeps the boxed default a double, which matches the registered type.
    /// </summary>
    public static readonly DependencyProperty AnimatedVerticalOffsetProperty =
        DependencyProperty.RegisterAttached("AnimatedVerticalOffset", typeof(double), typeof(ScrollViewerExtensions), new UIPropertyMetadata(0D, OnAnimatedVerticalOffsetChanged));

    public static void SetAnimatedVerticalOffset(UIElement element, double value)
    {
        element.SetValue(AnimatedVerticalOffsetProperty, value);
    }

    public static double GetAnimatedVerticalOffset(UIElement element)
    {
        return (double)element.GetValue(AnimatedVerticalOffsetProperty);
    }

    private static void OnAnimatedVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ScrollViewer scrollView)
            scrollView.ScrollToVerticalOffset((double)e.NewValue);
    }

    public static void AnimateScroll(this ScrollViewer scrollViewer, double verticalOffset, Action completeAction = null)
    {
        // Updating the layout first makes VerticalOffset reflect any pending changes before it is
        // compared and used as the animation's start value.
        scrollViewer.UpdateLayout();

        // The comparison is exact. Example: with a current offset of 120.0 and a target of 120.0,
        // no storyboard starts and completeAction runs synchronously.
        if (!Equals(verticalOffset, scrollViewer.VerticalOffset))
        {
            var animationDoubleAnimation = new DoubleAnimation
            {
                From = scrollViewer.VerticalOffset,
                To = verticalOffset,
                Duration = new Duration(TimeSpan.FromMilliseconds(AnimationMilliseconds))
            };

            var storyboard = new Storyboard();
            storyboard.Children.Add(animationDoubleAnimation);
            Storyboard.SetTarget(animationDoubleAnimation, scrollViewer);
            Storyboard.SetTargetProperty(animationDoubleAnimation, new PropertyPath(AnimatedVerticalOffsetProperty));
            storyboard.Completed += (_, _) =>
            {
                // The layout is updated before the callback so it sees the final offset. It is
                // updated again after the callback so any changes the callback makes are measured
                // before control returns.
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
