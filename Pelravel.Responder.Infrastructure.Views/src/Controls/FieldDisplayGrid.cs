/*
 * Places children in equal-width columns, left to right, and wraps to a new row when a child's
 * span does not fit in the rest of the current row. Columns sets the count (default 2), and
 * MaxColumnWidth caps each column, which can leave space free on the right. Measure and Arrange
 * repeat the same row-wrapping walk and must stay in step with each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FieldDisplayGrid : Panel
{
    public static readonly DependencyProperty ColumnsProperty =
        DependencyProperty.Register(nameof(Columns), typeof(int), typeof(FieldDisplayGrid),
            new FrameworkPropertyMetadata(
                2,
                FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange)
        );

    public static readonly DependencyProperty MaxColumnWidthProperty =
        DependencyProperty.Register(nameof(MaxColumnWidth), typeof(double), typeof(FieldDisplayGrid),
            new FrameworkPropertyMetadata(
                double.MaxValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange)
        );

    public static readonly DependencyProperty ColumnSpanProperty =
        DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(FieldDisplayGrid),
            new FrameworkPropertyMetadata(
                1,
                FrameworkPropertyMetadataOptions.AffectsParentMeasure
                | FrameworkPropertyMetadataOptions.AffectsParentArrange)
        );

    public int Columns
    {
        get => (int)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    public double MaxColumnWidth
    {
        get => (double)GetValue(MaxColumnWidthProperty);
        set => SetValue(MaxColumnWidthProperty, value);
    }

    public static void SetColumnSpan(UIElement element, int value)
    {
        element.SetValue(ColumnSpanProperty, value);
    }

    public static int GetColumnSpan(UIElement element)
    {
        return (int)element.GetValue(ColumnSpanProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Only a finite, positive width can be split into columns; otherwise the base measure is
        // used.
        if (availableSize.Width > 0 && !double.IsInfinity(availableSize.Width))
        {
            // For example, a width of 600 with 2 columns gives 300 per column, and a
            // MaxColumnWidth of 250 narrows that to 250.
            var columnWidth = Math.Min(availableSize.Width / Columns, MaxColumnWidth);
            double totalHeight = 0;
            var col = 0;
            double currentMaxHeight = 0;

            foreach (UIElement child in Children)
            {
                // The span is clamped to 1..Columns, so 0 or a negative value counts as 1, and a
                // span of 5 in a 2-column grid fills one row.
                var colSpan = Math.Min(Math.Max(1, GetColumnSpan(child)), Columns);
                var width = colSpan * columnWidth;
                child.Measure(new Size(width, double.MaxValue));

                // With 2 columns and spans 1, 2, 1, the second child does not fit (1+2>2) and
                // starts row 2. The third wraps to row 3 because row 2 is full.
                if (col + colSpan > Columns)
                {
                    totalHeight += currentMaxHeight;
                    col = 0;
                    currentMaxHeight = 0;
                }

                col += colSpan;
                // A row's height is its tallest child, and the row still open after the loop is
                // added last.
                currentMaxHeight = Math.Max(currentMaxHeight, child.DesiredSize.Height);
            }

            totalHeight += currentMaxHeight;
            return new Size(availableSize.Width, totalHeight);
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var columnWidth = Math.Min(finalSize.Width / Columns, MaxColumnWidth);
        double y = 0;
        var col = 0;
        double currentMaxHeight = 0;

        foreach (UIElement child in Children)
        {
            var colSpan = Math.Min(Math.Max(1, GetColumnSpan(child)), Columns);
            var width = colSpan * columnWidth;

            if (col + colSpan > Columns)
            {
                y += currentMaxHeight;
                col = 0;
                currentMaxHeight = 0;
            }

            var x = col * columnWidth;
            // Each child gets its own desired height, not the row height, so shorter children sit
            // at the top of their row.
            var rect = new Rect(x, y, width, child.DesiredSize.Height);

            child.Arrange(rect);
            col += colSpan;
            currentMaxHeight = Math.Max(currentMaxHeight, child.DesiredSize.Height);
        }

        return base.ArrangeOverride(finalSize);
    }
}
