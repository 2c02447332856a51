/*
 * A panel that lays out its children row by row in equal-width columns, with Columns children per
 * row. Each row is as tall as its tallest child. Measure and arrange split the children into the
 * same rows, and arrange reuses the DesiredSize values that measure produced.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class GridPanel : Panel
{
    /// <summary>
    /// Defaults to 1. A change triggers a new measure and arrange. A value of zero or less makes
    /// both overrides fall back to the base Panel behaviour.
    /// </summary>
    public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(GridPanel), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public int Columns
    {
        get { return (int)GetValue(ColumnsProperty); }
        set { SetValue(ColumnsProperty, value); }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // With an infinite or NaN width, the code falls back to the base measure, which returns an
        // empty size without measuring any child.
        if (HasValidSize(availableSize) && Columns > 0)
        {
            // Worked example: width 300 with 3 columns measures each child 100 wide with unlimited
            // height. Seven children form rows 0–2, 3–5 and 6, and the height is the sum of the
            // three row maxima.
            double columnWidth = availableSize.Width / Columns;
            Size newSize = new Size(columnWidth, double.PositiveInfinity);
            Size finalSize = new Size(availableSize.Width, 0);

            for (int i = 0; i < InternalChildren.Count; i += Columns)
            {
                double rowHeight = 0;

                for (int j = i; j < Math.Min((i + Columns), InternalChildren.Count); j++)
                {
                    UIElement child = InternalChildren[j];
                    child.Measure(newSize);
                    rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
                }

                finalSize.Height += rowHeight;
            }

            return finalSize;
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (Columns > 0)
        {
            double y = 0;
            // The column width is recomputed from the final size, which can differ from the width
            // used during measure.
            double columnWidth = finalSize.Width / Columns;

            for (int i = 0; i < InternalChildren.Count; i += Columns)
            {
                double rowHeight = 0;
                int column = 0;

                // This first pass only finds the row height, so every cell in the row is arranged
                // at the same height.
                for (int j = i; j < Math.Min((i + Columns), InternalChildren.Count); j++)
                {
                    UIElement child = InternalChildren[j];
                    rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
                }

                for (int j = i; j < Math.Min((i + Columns), InternalChildren.Count); j++)
                {
                    UIElement child = InternalChildren[j];
                    child.Arrange(new Rect(column * columnWidth, y, columnWidth, rowHeight));
                    column++;
                }

                y += rowHeight;
            }
        }

        // The base arrange returns finalSize unchanged, so the panel claims all the space it was
        // given.
        return base.ArrangeOverride(finalSize);
    }

    private bool HasValidSize(System.Windows.Size constraint)
    {
        return !Double.IsNaN(constraint.Width) && !Double.IsInfinity(constraint.Width);
    }
}
