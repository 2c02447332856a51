/*
 * Lays its children out left to right in a single row of full panel height. When their combined
 * desired width exceeds the available width, it measures them again from the last child backward,
 * shrinking each one toward its minimum until the overflow is used up. Every child is cast to
 * FrameworkElement, so only framework elements can be hosted.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.StatusBar;

public class CadSessionStatusBarPanel : Panel, ICalculateMinWidth
{
    protected override Size MeasureOverride(Size availableSize)
    {
        Size infiniteSize = availableSize;

        var maxHeight = 0.0d;
        var desiredSize = 0.0d;
        foreach (FrameworkElement child in Children)
        {
            // The first pass measures each child with the panel's own available size, to get the
            // width it would like.
            child.Measure(infiniteSize);
            desiredSize += child.DesiredSize.Width;
            maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
        }

        var overflow = desiredSize - availableSize.Width;

        if (overflow > 0)
        {
            // Shrinking starts from the rightmost child, so the leftmost items keep their full
            // width longest.
            var children = Children.OfType<FrameworkElement>().Reverse().ToList();

            for (var idx = 0; idx < children.Count && overflow > 0; idx++)
            {
                FrameworkElement child = children[idx];
                var childDesiredSize = child.DesiredSize.Width;

                if (childDesiredSize <= 0)
                {
                    continue;
                }

                // A child is given the larger of its minimum and its desired width less the
                // remaining overflow. Example: with 300 available and children wanting 200 and
                // 150, the overflow is 50. A last child with minimum 120 is measured at max(120,
                // 100) = 120, which leaves an overflow of 20. A first child with no MinWidth has a
                // minimum equal to its desired 200, so it does not shrink.
                var childAvailableWidth = Math.Max(CalculateChildMinWidth(child), child.DesiredSize.Width - overflow);
                child.Measure(new Size(childAvailableWidth, double.PositiveInfinity));
                overflow -= childDesiredSize - child.DesiredSize.Width;
            }
        }
        
        
        return new Size(desiredSize, maxHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var x = 0.0d;
        foreach (UIElement child in Children)
        {
            // Each child gets the width from its latest measure, so shrunk children are arranged
            // at their reduced width.
            child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
            x += child.DesiredSize.Width;
        }
        return base.ArrangeOverride(finalSize);
    }

    public double CalculateMinWidth()
    {
        if (Children.Count <= 0)
        {
            return 0;
        }
        return Children.OfType<FrameworkElement>().Sum(CalculateChildMinWidth);
    }

    private double CalculateChildMinWidth(FrameworkElement child)
    {
        // A child with no MinWidth, or a hidden one, counts its current desired width as its
        // minimum, so it never shrinks below that.
        if (child.MinWidth <= 0 || !child.IsVisible)
        {
            return child.DesiredSize.Width;
        }

        return child.MinWidth + child.Margin.Left + child.Margin.Right;
    }
}
