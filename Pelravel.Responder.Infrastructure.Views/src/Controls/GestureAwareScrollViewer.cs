using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Contains Touch extensions
/// </summary>
public class VerticalScrollChainingScrollViewer : ScrollViewer
{
    private const double Epsilon = 0.00001;
    private bool _wasScrollAtTop;
    private bool _wasScrollAtBottom;
    private bool _canScrollParent;
    private ScrollType _currentManipulationScrollType;

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when a manipulation is starting to occur on this element.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
    {
        _currentManipulationScrollType = ScrollType.Undetermined;

        _wasScrollAtBottom = IsScrollViewerAtBottom();
        _wasScrollAtTop = IsScrollViewerAtTop();
        _canScrollParent = _wasScrollAtBottom || _wasScrollAtTop;

        base.OnManipulationStarting(e);
        BubbleToParent(e);
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when a manipulation and inertia on this element has started.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
    {
        base.OnManipulationStarted(e);
        BubbleToParent(e);
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when the input device position of this element has changed during a manipulation.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
    {
        if (ShouldScrollParent(e))
        {
            BubbleToParent(e);
            return;
        }

        base.OnManipulationDelta(e);
    }

    private bool ShouldScrollParent(ManipulationDeltaEventArgs e)
    {
        // If we've already determined whether the child viewer should scroll, or the parent scroll
        // viewer should attempt to scroll, don't bother running any checks
        if (_currentManipulationScrollType != ScrollType.Undetermined)
        {
            return (_currentManipulationScrollType == ScrollType.Parent);
        }

        if (e.IsInertial)
        {
            _currentManipulationScrollType = ScrollType.Parent;
            return true;
        }

        // Check if this is a critically small manipulation. If it is, we don't want to determine scrollableComponent yet.
        if (e.CumulativeManipulation.IsSmall())
        {
            return false;
        }

        if ((!_canScrollParent) || (e.CumulativeManipulation.IsHorizontal()))
        {
            _currentManipulationScrollType = ScrollType.Child;
            return false;
        }

        bool manipulationIsDirectionallyAlignedWithParentScrollability = ManipulationDirectionMatchesParentScrollDirection(e);

        if (manipulationIsDirectionallyAlignedWithParentScrollability)
        {
            _currentManipulationScrollType = ScrollType.Parent;
            return true;
        }

        _currentManipulationScrollType = ScrollType.Child;
        return false;
    }

    private bool ManipulationDirectionMatchesParentScrollDirection(ManipulationDeltaEventArgs e)
    {
        // Don't get deltaY directly we're worried about false changes because of rounding errors
        double y = e.CumulativeManipulation.Translation.Y;

        if (_wasScrollAtTop && y > 0)
        {
            return true;
        }

        if (_wasScrollAtBottom && y < 0)
        {
            return true;
        }

        return false;
    }

    private void Reset()
    {
        _currentManipulationScrollType = ScrollType.Undetermined;
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when a manipulation and inertia on this element has completed.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
    {
        Reset();

        base.OnManipulationCompleted(e);
        BubbleToParent(e);
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when the manipulation reaches the bounds.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
    {
        if (_currentManipulationScrollType == ScrollType.Child)
        {
            base.OnManipulationBoundaryFeedback(e);
            return;
        }

        if (_currentManipulationScrollType == ScrollType.Parent)
        {
            BubbleToParent(e);
        }
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.FrameworkElement.Loaded"/> and <see cref="E:System.Windows.FrameworkElement.Initialized"/> events occur when there is remaining velocity for a manipulation and inertia on this element has just been enabled.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e)
    {
        if (_currentManipulationScrollType == ScrollType.Child)
        {
            base.OnManipulationInertiaStarting(e);
            return;
        }

        if (_currentManipulationScrollType == ScrollType.Parent)
        {
            BubbleToParent(e);
        }
    }

    private bool IsScrollViewerAtTop()
    {
        return (Math.Abs(VerticalOffset) < Epsilon);
    }

    private bool IsScrollViewerAtBottom()
    {
        return (Math.Abs(VerticalOffset - ScrollableHeight) < Epsilon);
    }

    private static void BubbleToParent(RoutedEventArgs e)
    {
        e.Handled = false;
    }
}

public static class ManipulationExtensions
{
    private const double SmallDistance = 3;

    public static bool IsHorizontal(this ManipulationDelta delta)
    {
        var t = delta.Translation;
        double xMagnitude = Math.Abs(t.X);
        return (Math.Abs(t.Y) < xMagnitude);
    }

    public static bool IsSmall(this ManipulationDelta delta)
    {
        return delta.Translation.Length < SmallDistance;
    }
}
