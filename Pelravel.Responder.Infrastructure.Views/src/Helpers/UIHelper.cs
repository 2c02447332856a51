/*
 * Walks WPF visual and logical trees, measures element bounds relative to an ancestor or the
 * screen, and checks whether elements show inside a container. Child searches are recursive and
 * depth-first; parent searches climb until a match, the tree root or an optional stopping
 * ancestor. The bounds helpers return an empty default Rect when the element is null or not under
 * the reference element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Helpers;

public static class UIHelper
{
    public static T FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
    {
        if (depObj != null)
        {
            // Depth-first: each child is tested before its descendants, so a deep match in an
            // early child wins over a shallower match in a later sibling.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T t)
                {
                    return t;
                }
                var childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
        }
        return null;
    }

    public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
    {
        // Lazy: the tree is walked only as the result is enumerated, in the same depth-first
        // order, and matches nested inside other matches are included too.
        if (depObj != null)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T t)
                {
                    yield return t;
                }

                foreach (var childOfChild in FindVisualChildren<T>(child))
                {
                    yield return childOfChild;
                }
            }
        }
    }

    public static T FindVisualParent<T>(this DependencyObject child, DependencyObject maxParent = null) where T : DependencyObject
    {
        return FindVisualParent<T>(child, _ => true, maxParent);
    }

    public static T FindVisualParent<T>(this DependencyObject child, Func<T, bool> predicate, DependencyObject maxParent = null) where T : DependencyObject
    {
        // The search starts at the parent, so the starting element itself never matches.
        var parentObject = VisualTreeHelper.GetParent(child);

        // maxParent stops the climb and is never returned itself, even when it would match.
        if (parentObject == null || Equals(parentObject, maxParent))
        {
            return null;
        }

        if (parentObject is T parent && predicate(parent))
        {
            return parent;
        }

        return FindVisualParent(parentObject, predicate, maxParent);
    }

    public static T FindLogicalParent<T>(DependencyObject child, DependencyObject maxParent = null) where T : DependencyObject
    {
        // Each step tests the logical parent but climbs by the visual parent; the stop check is on
        // the current element, so the logical parent of maxParent is never tested.
        if (child == null || Equals(child, maxParent))
        {
            return null;
        }

        if (LogicalTreeHelper.GetParent(child) is T parent)
        {
            return parent;
        }

        return FindLogicalParent<T>(VisualTreeHelper.GetParent(child), maxParent);
    }

    /// <summary>
    /// Unlike the other parent walks, this tests the starting element itself and compares exact
    /// types, so subclasses of a listed type do not match.
    /// </summary>
    public static bool HasVisualParentOfType(this DependencyObject child, DependencyObject maxParent = null, params Type[] types)
    {
        if (child == null || Equals(child, maxParent))
        {
            return false;
        }

        if (types.Contains(child.GetType()))
        {
            return true;
        }

        return HasVisualParentOfType(VisualTreeHelper.GetParent(child), maxParent, types);
    }

    public static Rect GetBoundsRelativeToParent<T>(this FrameworkElement frameworkElement) where T : FrameworkElement
    {
        if (frameworkElement != null)
        {
            // With no T ancestor, null is passed and the general overload falls back to the
            // nearest FrameworkElement parent.
            var parentElement = (FrameworkElement) FindVisualParent<T>(frameworkElement);
            return GetBoundsRelativeToParent(frameworkElement, parentElement);
        }
        else
        {
            return default;
        }
    }

    public static Rect GetBoundsRelativeToParent(this FrameworkElement frameworkElement, FrameworkElement relativeTo = null,
        bool useMargins = false)
    {
        if (frameworkElement != null)
        {
            relativeTo ??= FindVisualParent<FrameworkElement>(frameworkElement);

            // The ancestor check keeps TransformToVisual away from unrelated elements; in that
            // case the empty default Rect is returned.
            if (relativeTo != null && relativeTo.IsAncestorOf(frameworkElement))
            {
                var transformedPoints = frameworkElement.TransformToVisual(relativeTo);

                if (useMargins)
                {
                    // With margins, the rect starts at the negative left and top margins and grows
                    // by both margins on each axis; for example, 100 wide with side margins of 5
                    // and 10 starts at x -5 and is 115 wide.
                    var pos = new Point(-frameworkElement.Margin.Left, -frameworkElement.Margin.Top);
                    var size = new Size(frameworkElement.ActualWidth + frameworkElement.Margin.Left + frameworkElement.Margin.Right,
                        frameworkElement.ActualHeight + frameworkElement.Margin.Top + frameworkElement.Margin.Bottom);

                    return transformedPoints.TransformBounds(new Rect(pos, size));
                }

                return transformedPoints.TransformBounds(new Rect(new Size(frameworkElement.ActualWidth,
                    frameworkElement.ActualHeight)));
            }
        }

        return default;
    }

    /// <summary>
    /// Nested groups are searched recursively, and a group that is itself a T is yielded before its
    /// children are searched.
    /// </summary>
    public static IEnumerable<T> FindDrawingChildrenFromDrawingGroup<T>(DrawingGroup drawingGroup) where T : Drawing
    {
        foreach (var drawing in drawingGroup.Children)
        {
            if (drawing is T t)
            {
                yield return t;
            }

            if (drawing is DrawingGroup childGroup)
            {
                foreach (var drawingChild in FindDrawingChildrenFromDrawingGroup<T>(childGroup))
                {
                    yield return drawingChild;
                }
            }
        }
    }

    public static IEnumerable<T> FindNestedElements<T>(Window window, Func<T, bool> predicate) where T : FrameworkElement
    {
        // Owned windows are searched first, with their own owned windows, before this window's own
        // tree.
        foreach (var nested in window.OwnedWindows.OfType<Window>().SelectMany(x => FindNestedElements(x, predicate)))
        {
            yield return nested;
        }

        foreach (var nested in FindVisualChildren<T>(window).Where(predicate))
        {
            yield return nested;
        }
    }

    public static Rect GetScreenBounds(this FrameworkElement region)
    {
        // PointToScreen gives device pixels and needs the element to be shown in a window; it
        // throws otherwise.
        var hostPosition = region.PointToScreen(new Point(0d, 0d));
        var topLeft = region.PointToScreen(new Point(region.ActualWidth, region.ActualHeight));

        var dpi = VisualTreeHelper.GetDpi(region);
        var pixelsPerDip = dpi.PixelsPerDip;

        // transform from pixel to device independent pixel
        var top = hostPosition.Y / pixelsPerDip;
        // For example, at 150% scaling PixelsPerDip is 1.5, so a point at pixel 300 becomes 200
        // DIPs.
        var left = hostPosition.X / pixelsPerDip;
        var bottom = topLeft.Y / pixelsPerDip;
        var right = topLeft.X / pixelsPerDip;

        return new Rect(left, top, right - left, bottom - top);
    }

    public static bool IsUserVisible(FrameworkElement element, FrameworkElement container)
    {
        if (!element.IsVisible)
        {
            return false;
        }
        
        // TransformToAncestor throws if container is not an ancestor; any overlap with the
        // container's area from 0,0 to its actual size counts, so an element scrolled fully out of
        // view gives false.
        Rect bounds = element.TransformToAncestor(container)
            .TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
        Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

        return rect.IntersectsWith(bounds);
    }

    /// <summary>
    /// True when the element is visible and spans the bottom edge of the container.
    /// </summary>
    public static bool IsAtBottomOfContainer(this FrameworkElement element, FrameworkElement container)
    {
        if (element is not { IsVisible: true } || container == null)
        {
            return false;
        }

        var bounds = element.GetBoundsRelativeToParent(container);
        // For a container 500 high, an element from 480 to 520 gives true, as does one ending
        // exactly at 500, but one starting at 500 does not; an unrelated container gives empty
        // bounds and so false unless its height is zero.
        return bounds.Top < container.ActualHeight && bounds.Bottom >= container.ActualHeight;
    }

    public static void InvalidateFrameworkLayout(this FrameworkElement fe)
    {
        if (fe != null)
        {
            // Marks measure, arrange and render as out of date so the next layout pass redoes all
            // three; nothing is laid out right away.
            fe.InvalidateMeasure();
            fe.InvalidateArrange();
            fe.InvalidateVisual();
        }
    }
}
