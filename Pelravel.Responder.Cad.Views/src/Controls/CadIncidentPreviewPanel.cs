/*
 * Stacks the child elements in rows chosen by the attached Row value and splits each row's width
 * evenly among its items. The last row can grow to fill any height that is left. The panel scrolls
 * the result vertically through its own IScrollInfo. Measure groups and measures the children,
 * then records the extent and viewport through VerifyScrollData; arrange repeats the grouping and
 * shifts every row up by VerticalOffset. The offset setters clamp to the recorded extent and
 * invalidate layout, so a scroll takes effect on the next measure and arrange pass, and that pass
 * also tells the owning ScrollViewer to refresh.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

public class CadIncidentPreviewPanel : Panel, IScrollInfo
{
    /// <summary>
    /// Rows are only ordered by this value, so the numbers may have gaps: children on rows 0 and 5
    /// lay out as two adjacent rows. Changing the value on a child re-measures and re-arranges the
    /// parent.
    /// </summary>
    public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached(
        "Row",
        typeof(int),
        typeof(CadIncidentPreviewPanel),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Smallest height the last row is measured with, however little room is left; a larger value
    /// pushes the extent past the viewport and makes the panel scroll.
    /// </summary>
    public static readonly DependencyProperty MinLastRowHeightProperty = DependencyProperty.Register(
        nameof(MinLastRowHeight),
        typeof(double),
        typeof(CadIncidentPreviewPanel),
        new FrameworkPropertyMetadata(160.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static void SetRow(UIElement element, int value)
    {
        element.SetValue(RowProperty, value);
    }

    public static int GetRow(UIElement element)
    {
        return (int)element.GetValue(RowProperty);
    }

    public double MinLastRowHeight
    {
        get => (double)GetValue(MinLastRowHeightProperty);
        set => SetValue(MinLastRowHeightProperty, value);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // An infinite width skips the custom layout, because each item's width is a share of the
        // available width; the base result is returned and the scroll data stays as it was.
        if (IsValidSize(availableSize))
        {
            var rows = GetRows();
            double totalHeight = 0.0;
            double maxRowHeight = 0.0;

            int rowCount = 0;
            foreach (var rowItems in rows.Values)
            {
                bool isLastRow = rowCount == rows.Count - 1;
                // Each row splits the width evenly: 900 wide with three items gives each item 300.
                // Groups are never empty, so the count is never zero.
                double itemWidth = availableSize.Width / rowItems.Count;

                foreach (var element in rowItems)
                {
                    // Earlier rows take their natural height, while the last row is offered
                    // whatever height is left but at least MinLastRowHeight. With 600 available
                    // and 350 used, it gets 250; with 500 used, it gets 160 and the content
                    // overflows by 60.
                    double itemHeight = isLastRow ? Math.Max(MinLastRowHeight, availableSize.Height - totalHeight) : double.PositiveInfinity;
                    element.Measure(new Size(itemWidth, itemHeight));
                    maxRowHeight = Math.Max(maxRowHeight, element.DesiredSize.Height);
                }
                // A row is as tall as its tallest item, and the sum of the rows becomes the scroll
                // extent.
                totalHeight += maxRowHeight;
                rowCount++;
                maxRowHeight = 0.0;
            }

            var desiredSize = new Size(availableSize.Width, totalHeight);
            VerifyScrollData(availableSize, desiredSize);
            return desiredSize;
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var rows = GetRows();

        double currentY = 0.0;
        double currentX = 0.0;
        double maxRowHeight = 0.0;

        int rowCount = 0;
        foreach (var rowItems in rows.Values)
        {
            bool isLastRow = rowCount == rows.Count - 1;
            double itemWidth = finalSize.Width / rowItems.Count;

            foreach (var element in rowItems)
            {
                // The last row stretches to the remaining final height when that is more than its
                // desired height, so it fills the bottom of the panel; other items keep their
                // desired height.
                double itemHeight = isLastRow ? Math.Max(element.DesiredSize.Height, finalSize.Height - currentY) : element.DesiredSize.Height;
                // Subtracting VerticalOffset is what scrolls: the content is laid out in extent
                // coordinates and shifted up by the offset. The horizontal offset is not applied.
                element.Arrange(new Rect(currentX, currentY - VerticalOffset, itemWidth, itemHeight));
                currentX += itemWidth;
                maxRowHeight = Math.Max(maxRowHeight, element.DesiredSize.Height);
            }

            currentY += maxRowHeight;
            currentX = 0.0;
            rowCount++;
            maxRowHeight = 0.0;
        }

        return base.ArrangeOverride(finalSize);
    }

    private Dictionary<int, List<FrameworkElement>> GetRows()
    {
        // Sorting before grouping makes the groups come out in ascending Row order; only
        // FrameworkElement children take part.
        return InternalChildren.OfType<FrameworkElement>()
                               .OrderBy(GetRow)
                               .GroupBy(GetRow)
                               .ToDictionary(x => x.Key, x => x.ToList());
    }

    private static bool IsValidSize(Size size)
    {
        return !double.IsInfinity(size.Width);
    }

    #region IScrollInfo implementation

    /// <summary>
    /// One line is 16 device-independent pixels, and a wheel notch scrolls WheelScrollLines lines,
    /// so 3 lines move 48.
    /// </summary>
    private const double LineScrollUnit = 16.0;
    /// <summary>
    /// Offset changes within this distance count as no change, so tiny floating-point differences
    /// don't start another layout pass.
    /// </summary>
    private const double OffsetTolerance = 1e-05;
    private double _verticalOffset = 0.0;
    private double _horizontalOffset = 0.0;

    private Size _extent;
    private Size _viewport;

    public ScrollViewer ScrollOwner { get; set; }

    public bool CanHorizontallyScroll { get; set; }
    public bool CanVerticallyScroll { get; set; }

    public double ExtentHeight => _extent.Height;
    public double ExtentWidth => _extent.Width;
    public double ViewportHeight => _viewport.Height;
    public double ViewportWidth => _viewport.Width;
    public double HorizontalOffset => _horizontalOffset;
    public double VerticalOffset => _verticalOffset;

    public void LineUp()
    {
        SetVerticalOffset(VerticalOffset - LineScrollUnit);
    }

    public void LineDown()
    {
        SetVerticalOffset(VerticalOffset + LineScrollUnit);
    }

    /// <summary>
    /// Every horizontal command resets the offset to zero; a finite-width measure records the same
    /// width as extent and viewport, so there is nothing to scroll sideways.
    /// </summary>
    public void LineLeft()
    {
        SetHorizontalOffset(0.0);
    }

    public void LineRight()
    {
        SetHorizontalOffset(0.0);
    }

    public void PageUp()
    {
        SetVerticalOffset(VerticalOffset - ViewportHeight);
    }

    public void PageDown()
    {
        SetVerticalOffset(VerticalOffset + ViewportHeight);
    }

    public void PageLeft()
    {
        SetHorizontalOffset(0.0);
    }

    public void PageRight()
    {
        SetHorizontalOffset(0.0);
    }

    public void MouseWheelUp()
    {
        // A zero or negative WheelScrollLines setting falls back to scrolling a whole page.
        if (SystemParameters.WheelScrollLines > 0)
        {
            SetVerticalOffset(VerticalOffset - (SystemParameters.WheelScrollLines * LineScrollUnit));
        }
        else
        {
            PageUp();
        }
    }

    public void MouseWheelDown()
    {
        if (SystemParameters.WheelScrollLines > 0)
        {
            SetVerticalOffset(VerticalOffset + (SystemParameters.WheelScrollLines * LineScrollUnit));
        }
        else
        {
            PageDown();
        }
    }

    public void MouseWheelLeft()
    {
        SetHorizontalOffset(0.0);
    }

    public void MouseWheelRight()
    {
        SetHorizontalOffset(0.0);
    }

    public Rect MakeVisible(Visual visual, Rect rectangle)
    {
        // Returns Rect.Empty, leaving the offsets alone, for an empty rectangle, a null visual,
        // the panel itself or a visual that is not its descendant.
        if (rectangle.IsEmpty || visual == null || visual == this || IsAncestorOf(visual) is false)
        {
            return Rect.Empty;
        }

        rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);
        var view = new Rect(HorizontalOffset, VerticalOffset, ViewportWidth, ViewportHeight);
        // Arranged children are already shifted by the offsets, so adding the offsets converts the
        // rectangle from viewport coordinates to extent coordinates, the space the offsets are
        // measured in.
        rectangle.X += view.X;
        rectangle.Y += view.Y;
        view.X = CalculateNewScrollOffset(view.Left, view.Right, rectangle.Left, rectangle.Right);
        view.Y = CalculateNewScrollOffset(view.Top, view.Bottom, rectangle.Top, rectangle.Bottom);

        SetHorizontalOffset(view.X);
        SetVerticalOffset(view.Y);

        // The visible part of the target is returned in viewport coordinates, relative to the new
        // offsets.
        rectangle.Intersect(view);
        rectangle.X -= view.X;
        rectangle.Y -= view.Y;

        return rectangle;
    }

    /// <summary>
    /// Returns the new start of the view along one axis. With a view from 100 to 400, a child at
    /// 450–500 moves the view to 200, lining its bottom up with the view's bottom, and a child at
    /// 50–80 moves it to 50. A child inside the view, or one covering both ends such as 50–500,
    /// leaves it at 100. A child at 350–800, taller than the view, moves it to 350 so its top
    /// shows.
    /// </summary>
    private static double CalculateNewScrollOffset(double topView, double bottomView, double topChild, double bottomChild)
    {
        var offBottom = topChild < topView && bottomChild < bottomView;
        var offTop = bottomChild > bottomView && topChild > topView;
        var tooLarge = (bottomChild - topChild) > (bottomView - topView);

        return !offBottom && !offTop
            ? topView
            : offBottom && !tooLarge || offTop && tooLarge
                ? topChild
                : bottomChild - (bottomView - topView);
    }

    /// <summary>
    /// Uses the same clamping and tolerance as SetVerticalOffset.
    /// </summary>
    public void SetHorizontalOffset(double offset)
    {
        offset = Math.Max(0, Math.Min(offset, ExtentWidth - ViewportWidth));

        if (Math.Abs(offset - _horizontalOffset) > OffsetTolerance)
        {
            _horizontalOffset = offset;

            Invalidate();
        }
    }

    public void SetVerticalOffset(double offset)
    {
        // The offset is clamped to the range 0 through extent minus viewport; when the content is
        // shorter than the viewport the upper bound is negative, so the offset stays 0.
        offset = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));

        if (Math.Abs(offset - _verticalOffset) > OffsetTolerance)
        {
            _verticalOffset = offset;

            Invalidate();
        }
    }

    /// <summary>
    /// Called at the end of every finite-width measure. An infinite viewport dimension is replaced
    /// by the extent, so that axis has nothing to scroll.
    /// </summary>
    protected void VerifyScrollData(Size viewport, Size extent)
    {
        if (double.IsInfinity(viewport.Width))
        {
            viewport.Width = extent.Width;
        }

        if (double.IsInfinity(viewport.Height))
        {
            viewport.Height = extent.Height;
        }

        _extent = extent;
        _viewport = viewport;

        // The offsets are clamped again because the content may have shrunk: an offset of 500 with
        // extent 600 and viewport 400 drops to 200.
        _horizontalOffset = Math.Max(0, Math.Min(_horizontalOffset, ExtentWidth - ViewportWidth));
        _verticalOffset = Math.Max(0, Math.Min(_verticalOffset, ExtentHeight - ViewportHeight));

        ScrollOwner?.InvalidateScrollInfo();
    }

    /// <summary>
    /// Forces a full layout and render pass: measure refreshes the scroll data and notifies the
    /// ScrollViewer, and arrange moves the children to the new offset.
    /// </summary>
    private void Invalidate()
    {
        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }

    #endregion
}
