/*
 * Lays children out left to right in one row and, when they overflow, shrinks them from the last
 * one backward toward their minimum widths. Measuring fixes each child's DesiredSize, which
 * arrangement then uses as its slot width, so measure must run before arrange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Cad.Views.StatusBar;

public class CadSessionStatusBarPanel : Panel, ICalculateMinWidth
{
    // Measures the space needed for the children
    protected override Size MeasureOverride(Size availableSize)
    {
        Size idealChildSize = new Size(availableSize.Width, availableSize.Height);
        double totalHeight = 0;
        double totalWidth = 0;

        foreach (FrameworkElement child in Children)
        {
            child.Measure(idealChildSize);
            totalWidth += child.DesiredSize.Width;
            totalHeight = Math.Max(totalHeight, child.DesiredSize.Height);
        }

        // Example: children 100 and 80 wide in 150 units leave 30 not fitting; the last child is
        // remeasured at max(its minimum, 80 - 30) = 50, and if it takes 50 the overflow drops to
        // zero.
        double widthNotFitting = totalWidth - availableSize.Width;
        if (widthNotFitting > 0)
        {
            List<FrameworkElement> reversedChildren = Children.OfType<FrameworkElement>().Reverse().ToList();
            for (int i = 0; i < reversedChildren.Count && widthNotFitting > 0; i++)
            {
                var child = reversedChildren[i];
                var childWidth = child.DesiredSize.Width;
                if (childWidth > 0)
                {
                    // Zero-width children are skipped, and the limit never falls below a child's
                    // minimum, so some overflow can remain after every child is tried.
                    var limitedWidth = Math.Max(CalculateChildMinWidth(child), child.DesiredSize.Width - widthNotFitting);
                    child.Measure(new Size(limitedWidth, double.PositiveInfinity));
                    widthNotFitting -= childWidth - child.DesiredSize.Width;
                }
            }
        }

        // Return the size the panel will need
        return new Size(totalWidth, totalHeight);
    }

    // Arranges the children within the panel
    protected override Size ArrangeOverride(Size finalSize)
    {
        double left = 0;
        foreach (UIElement child in Children)
        {
            child.Arrange(new Rect(left, 0, child.DesiredSize.Width, finalSize.Height));
            left += child.DesiredSize.Width;
        }
        return base.ArrangeOverride(finalSize);
    }

    public double CalculateMinWidth()
    {
        return Children.Count > 0
            ? Children.OfType<FrameworkElement>().Sum(CalculateChildMinWidth)
            : 0.0;
    }

    /// <summary>
    /// A visible child with a positive MinWidth counts as MinWidth plus its horizontal margins;
    /// otherwise its last measured desired width stands as its minimum.
    /// </summary>
    private double CalculateChildMinWidth(FrameworkElement child)
    {
        return child.MinWidth > 0.0 && child.IsVisible
            ? child.MinWidth + child.Margin.Left + child.Margin.Right
            : child.DesiredSize.Width;
    }
}
