/*
 * A panel that flows children left to right and starts a new line when the next child would pass
 * the available width. Lines are separated by VerticalSpacing. Measure sizes each child without
 * limits. Arrange repeats the same line breaks from those DesiredSize values and stretches the
 * last child to fill the rest of its line.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class HorizontalFillingWrapPanel : Panel
{
    /// <summary>
    /// Defaults to 2. A change triggers a new measure and arrange.
    /// </summary>
    public static readonly DependencyProperty VerticalSpacingProperty = DependencyProperty.Register("VerticalSpacing", typeof(double), typeof(HorizontalFillingWrapPanel), new FrameworkPropertyMetadata((Double)2, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public double VerticalSpacing
    {
        get { return (double)GetValue(VerticalSpacingProperty); }
        set { SetValue(VerticalSpacingProperty, value); }
    }

    protected override Size MeasureOverride(Size constraint)
    {
        if (HasValidSize(constraint))
        {
            double totalHeight = 0;
            double lineWidth = 0;
            double lineHeight = 0;

            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                // Children are measured without limits so DesiredSize is their natural width. A
                // child wider than the panel is capped to the panel width when it is placed.
                child.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                // A first child that is already wider than the line also takes this branch. That
                // adds one VerticalSpacing above it, with a lineHeight of 0.
                if ((lineWidth + child.DesiredSize.Width) > constraint.Width)
                {
                    totalHeight += (lineHeight + VerticalSpacing);
                    lineHeight = child.DesiredSize.Height;
                    lineWidth = Math.Min(child.DesiredSize.Width, constraint.Width);
                }
                else
                {
                    lineHeight = Math.Max(lineHeight, child.DesiredSize.Height);
                    lineWidth += child.DesiredSize.Width;
                }
            }

            // Example: width 100 and children 60, 60 and 30 wide, all 20 high. The second child
            // wraps, making totalHeight 22, and 60+30 fits on that line. The result is 100 × 42.
            return new Size(constraint.Width, totalHeight + lineHeight);
        }

        return base.MeasureOverride(constraint);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (HasValidSize(finalSize))
        {
            double totalHeight = 0;
            double lineWidth = 0;
            double lineHeight = 0;

            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];

                if ((lineWidth + child.DesiredSize.Width) > finalSize.Width)
                {
                    totalHeight = totalHeight + lineHeight + VerticalSpacing;
                    // When the last child starts a new line, it takes the full width. Every other
                    // child is capped at the panel width.
                    var childWidth = (i == Children.Count - 1) ? finalSize.Width : Math.Min(finalSize.Width, child.DesiredSize.Width);
                    child.Arrange(new Rect(0, totalHeight, childWidth, child.DesiredSize.Height));
                    lineHeight = child.DesiredSize.Height;
                    lineWidth = childWidth;
                }
                else
                {
                    // When the last child continues a line, it fills the remaining width. For
                    // example, with lineWidth 60 on a 100-wide panel, it gets 40 whatever its
                    // desired width.
                    var childWidth = (i == Children.Count - 1) ? finalSize.Width - lineWidth : Math.Min(finalSize.Width, child.DesiredSize.Width);
                    child.Arrange(new Rect(lineWidth, totalHeight, childWidth, child.DesiredSize.Height));
                    lineHeight = Math.Max(lineHeight, child.DesiredSize.Height);
                    lineWidth += childWidth;
                }
            }
        }

        // finalSize is returned even when the width was not finite and no child was arranged.
        return finalSize;
    }

    private bool HasValidSize(Size constraint)
    {
        return !Double.IsNaN(constraint.Width) && !Double.IsInfinity(constraint.Width);
    }
}
