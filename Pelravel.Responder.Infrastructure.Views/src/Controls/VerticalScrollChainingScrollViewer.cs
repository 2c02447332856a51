/*
 * A touch scroll viewer that decides, once per gesture, whether its own content or its parent
 * scrolls. When a gesture starts it records whether it sits at the top or the bottom; the first
 * delta large enough to judge then fixes the gesture as Child or Parent, and a Parent gesture is
 * left unhandled so the parent receives it. An inertial delta that arrives while the choice is
 * still open goes to the parent. ManipulationExtensions supplies the small-movement and horizontal
 * tests used in that choice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class VerticalScrollChainingScrollViewer : ScrollViewer
{
    // Slight delta to account for things such as floating point rounding errors
    private const double Epsilon = 0.00001;

    private bool _wasScrollAtTop;
    private bool _wasScrollAtBottom;
    private bool _canScrollParent;
    /// <summary>
    /// Undetermined until the first decisive delta; reset when a gesture starts and when it
    /// completes.
    /// </summary>
    private ScrollType _currentManipulationScrollType;

    protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
    {
        _currentManipulationScrollType = ScrollType.Undetermined;

        _wasScrollAtBottom = IsScrollViewerAtBottom();
        _wasScrollAtTop = IsScrollViewerAtTop();
        // Content that fits has a ScrollableHeight of 0, so the viewer is at both top and bottom
        // and can pass either direction to the parent.
        _canScrollParent = _wasScrollAtBottom || _wasScrollAtTop;

        base.OnManipulationStarting(e);

        BubbleToParent(e);
    }

    protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
    {
        base.OnManipulationStarted(e);

        BubbleToParent(e);
    }

    protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
    {
        if (ShouldScrollParent(e))
        {
            BubbleToParent(e);
        }
        else
        {
            base.OnManipulationDelta(e);
        }
    }

    private bool ShouldScrollParent(ManipulationDeltaEventArgs e)
    {
        // The choice is locked for the rest of the gesture, so a drag handed to the parent keeps
        // scrolling it even if it reverses.
        if (_currentManipulationScrollType != ScrollType.Undetermined)
        {
            return _currentManipulationScrollType == ScrollType.Parent;
        }

        if (e.IsInertial)
        {
            _currentManipulationScrollType = ScrollType.Parent;
            return true;
        }

        // Gestures that have moved under three units in total leave the choice open and are
        // scrolled by this viewer.
        if (e.CumulativeManipulation.IsSmall())
        {
            return false;
        }

        // Horizontal drags, or a start away from both edges, always stay with this viewer.
        if (!_canScrollParent || e.CumulativeManipulation.IsHorizontal())
        {
            _currentManipulationScrollType = ScrollType.Child;
            return false;
        }

        if (ManipulationDirectionMatchesParentScrollDirection(e))
        {
            _currentManipulationScrollType = ScrollType.Parent;
            return true;
        }

        _currentManipulationScrollType = ScrollType.Child;
        return false;
    }

    private bool ManipulationDirectionMatchesParentScrollDirection(ManipulationDeltaEventArgs e)
    {
        var dY = e.CumulativeManipulation.Translation.Y;

        // Dragging down (positive Y) at the top, or up at the bottom, reaches past this viewer's
        // edge; e.g. at the top Y = 5 goes to the parent while Y = -5 scrolls this viewer.
        if (_wasScrollAtTop && dY > 0)
        {
            return true;
        }

        if (_wasScrollAtBottom && dY < 0)
        {
            return true;
        }

        return false;
    }

    private void Reset()
    {
        _currentManipulationScrollType = ScrollType.Undetermined;
    }

    protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
    {
        Reset();

        base.OnManipulationCompleted(e);

        BubbleToParent(e);
    }

    protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
    {
        // With the choice still undetermined neither branch runs, so feedback is neither applied
        // here nor released.
        if (_currentManipulationScrollType == ScrollType.Child)
        {
            base.OnManipulationBoundaryFeedback(e);
        }
        else if (_currentManipulationScrollType == ScrollType.Parent)
        {
            BubbleToParent(e);
        }
    }

    protected override void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e)
    {
        // Inertia for a Parent gesture is released unhandled so the parent carries the fling.
        if (_currentManipulationScrollType == ScrollType.Child)
        {
            base.OnManipulationInertiaStarting(e);
        }
        else if (_currentManipulationScrollType == ScrollType.Parent)
        {
            BubbleToParent(e);
        }
    }

    private bool IsScrollViewerAtTop()
    {
        return Math.Abs(VerticalOffset) < Epsilon;
    }

    private bool IsScrollViewerAtBottom()
    {
        return Math.Abs(VerticalOffset - ScrollableHeight) < Epsilon;
    }

    private static void BubbleToParent(RoutedEventArgs e)
    {
        // When an event is handled here, although the scroll phase is done here,
        // the layout phase is done from the visual root down and we wouldn't resize our height without this
        e.Handled = false;
    }
}

public static class ManipulationExtensions
{
    // If the user moves their finger this length we'll consider this a large movement
    private const double SmallDistance = 3;

    public static bool IsHorizontal(this ManipulationDelta delta)
    {
        var translation = delta.Translation;
        var absX = Math.Abs(translation.X);
        var absY = Math.Abs(translation.Y);

        // Equal X and Y counts as vertical; e.g. a move of (4, 4) is not horizontal.
        return absY < absX;
    }

    public static bool IsSmall(this ManipulationDelta delta)
    {
        // Uses the full translation length, so (2, 2) is about 2.83 and still small.
        return delta.Translation.Length < SmallDistance;
    }
}
