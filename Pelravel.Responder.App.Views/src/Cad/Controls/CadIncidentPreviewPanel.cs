/*
 * Lays out children in horizontal bands chosen by the attached Row property and acts as its own
 * vertical scroller. GetRows groups the children by Row. MeasureOverride splits each band's width
 * evenly, sums the band heights into the scroll extent and passes extent and viewport to
 * VerifyScrollData, which clamps the offsets and notifies ScrollOwner. ArrangeOverride walks the
 * same bands, shifts every child up by VerticalOffset and stretches the last band into the
 * remaining height. Any offset change invalidates layout, so both passes rerun with the new value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadIncidentPreviewPanel : Panel, IScrollInfo
{
    /// <summary>
    /// Children are grouped by the Row value alone, so gaps in the numbers are allowed: Row 0, 2
    /// and 5 make three adjacent bands. Changing Row on a child remeasures and rearranges this
    /// panel.
    /// </summary>
    public static readonly DependencyProperty RowProperty =
        DependencyProperty.RegisterAttached(
            "Row",
            typeof(int),
            typeof(CadIncidentPreviewPanel),
            new FrameworkPropertyMetadata(
                  0,
                  FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Sets the value of the <see cref="RowProperty"/> property on the specified element.
    /// </summary>
    /// <param name="element">The element to set the property on.</param>
    /// <param name="value">The value to set.</param>
    public static void SetRow(UIElement element, int value)
    {
        element.SetValue(RowProperty, value);
    }

    /// <summary>
    /// Gets the value of the <see cref="RowProperty"/> property from the specified element.
    /// </summary>
    /// <param name="element">The element to get the property from.</param>
    /// <returns>The value of the <see cref="RowProperty"/> property.</returns>
    public static int GetRow(UIElement element)
    {
        return (int)element.GetValue(RowProperty);
    }

    /// <summary>
    /// This is the least height the last band is offered during measure. The default is 160, so the
    /// last band still gets 160 even when earlier bands have filled the viewport.
    /// </summary>
    public static readonly DependencyProperty MinLastRowHeightProperty = DependencyProperty.Register(
        nameof(MinLastRowHeight), typeof(double), typeof(CadIncidentPreviewPanel),
        new FrameworkPropertyMetadata(160.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// Gets or sets the minimum height of the last row in the panel.
    /// </summary>
    public double MinLastRowHeight
    {
        get => (double)GetValue(MinLastRowHeightProperty);
        set => SetValue(MinLastRowHeightProperty, value);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // An infinite width cannot be split among a band's children. In that case the base size is
        // returned, and no child is measured and no scroll data is updated.
        if (!IsValidSize(availableSize))
            return base.MeasureOverride(availableSize);

        var rows = GetRows();
        double y = 0;
        double rowHeight = 0;
        var rowIndex = 0;

        foreach (var row in rows.Values)
        {
            var isLastRow = rowIndex == rows.Count - 1;
            // Width is shared evenly: a width of 600 with three children in the band gives each
            // child 200.
            var childAvailableWidth = availableSize.Width / row.Count;

            foreach (var child in row)
            {
                // Only the last band has a height limit. With a 500-high viewport and 300 already
                // used, it is offered Math.Max(160, 200) = 200; with 450 used, it is offered 160.
                // Other bands get infinity and take their natural height.
                var childAvailableHeight = isLastRow
                    ? Math.Max(MinLastRowHeight, availableSize.Height - y)
                    : double.PositiveInfinity;

                child.Measure(new Size(childAvailableWidth, childAvailableHeight));
                rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
            }

            y += rowHeight;
            rowIndex++;
            rowHeight = 0;
        }

        // The extent width always equals the available width. Because the viewport is the same
        // width, the horizontal offset stays clamped to 0.
        var totalSize = new Size(availableSize.Width, y);
        VerifyScrollData(availableSize, totalSize);
        return totalSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var rows = GetRows();
        var x = 0.0;
        var y = 0.0;
        var rowHeight = 0.0;
        var rowIndex = 0;

        foreach (var row in rows.Values)
        {
            var isLastRow = rowIndex == rows.Count - 1;
            var childWidth = finalSize.Width / row.Count;

            foreach (var child in row)
            {
                // The last band is stretched to fill the rest of the final height but is never
                // made shorter than its desired height. With a final height of 500, y at 300 and a
                // desired height of 120, the child gets 200.
                var childHeight = isLastRow
                    ? Math.Max(child.DesiredSize.Height, finalSize.Height - y)
                    : child.DesiredSize.Height;

                // Subtracting VerticalOffset is what scrolls the content. The horizontal offset is
                // not applied.
                child.Arrange(new Rect(x, y - VerticalOffset, childWidth, childHeight));
                x += childWidth;
                // Bands advance by desired height rather than by stretched height, which matches
                // the extent computed in MeasureOverride.
                rowHeight = Math.Max(rowHeight, child.DesiredSize.Height);
            }

            y += rowHeight;
            x = 0;
            rowIndex++;
            rowHeight = 0;
        }

        return base.ArrangeOverride(finalSize);
    }

    /// <summary>
    /// Only FrameworkElement children are returned, so other UIElement children are never measured
    /// or arranged.
    /// </summary>
    private Dictionary<int, List<FrameworkElement>> GetRows()
    {
        return InternalChildren
            .OfType<FrameworkElement>()
            .OrderBy(GetRow)
            .GroupBy(GetRow)
            .ToDictionary(x => x.Key, x => x.ToList());
    }

    private static bool IsValidSize(Size size)
    {
        var width = size.Width;
        return !double.IsInfinity(width);
    }

    #region IScrollInfo implementation
    /// <summary>
    /// This is the number of pixels moved per line step. Wheel steps multiply it by the system
    /// wheel line count.
    /// </summary>
    private const double LineScrollUnit = 16.0;

    public ScrollViewer? ScrollOwner { get; set; }

    public bool CanHorizontallyScroll { get; set; }

    public bool CanVerticallyScroll { get; set; }

    private double _verticalOffset;

    private double _horizontalOffset;

    private Size _extent;

    private Size _viewport;

    public double ExtentHeight => _extent.Height;

    public double ExtentWidth => _extent.Width;

    public double ViewportHeight => _viewport.Height;

    public double ViewportWidth => _viewport.Width;

    public double HorizontalOffset => _horizontalOffset;

    public double VerticalOffset => _verticalOffset;

    public void LineUp() { SetVerticalOffset(VerticalOffset - LineScrollUnit); }

    public void LineDown() { SetVerticalOffset(VerticalOffset + LineScrollUnit); }

    public void LineLeft() { SetHorizontalOffset(0); }

    public void LineRight() { SetHorizontalOffset(0); }

    public void PageUp() { SetVerticalOffset(VerticalOffset - ViewportHeight); }

    public void PageDown() { SetVerticalOffset(VerticalOffset + ViewportHeight); }

    public void PageLeft() { SetHorizontalOffset(0); }

    public void PageRight() { SetHorizontalOffset(0); }

    public void MouseWheelUp()
    {
        // With three wheel lines the offset moves 48 pixels. A non-positive setting falls back to
        // scrolling a whole page.
        if (SystemParameters.WheelScrollLines > 0)
        {
            SetVerticalOffset(VerticalOffset - SystemParameters.WheelScrollLines * LineScrollUnit);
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
            SetVerticalOffset(VerticalOffset + SystemParameters.WheelScrollLines * LineScrollUnit);
        }
        else
        {
            PageDown();
        }
    }

    public void MouseWheelLeft() { SetHorizontalOffset(0); }

    public void MouseWheelRight() { SetHorizontalOffset(0); }

    public Rect MakeVisible(Visual visual, Rect rectangle)
    {
        // Returns Rect.Empty and scrolls nothing when the rectangle is empty, the visual is null,
        // the visual is the panel itself, or the visual is not a descendant.
        if (rectangle.IsEmpty || visual == null || visual == this || !IsAncestorOf(visual))
        {
            return Rect.Empty;
        }

        rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);
        var viewRect = new Rect(HorizontalOffset, VerticalOffset, ViewportWidth, ViewportHeight);
        // Children are already arranged shifted by the offsets. Adding the offsets back converts
        // the rectangle into extent coordinates so it can be compared with the view.
        rectangle.X += viewRect.X;
        rectangle.Y += viewRect.Y;
        viewRect.X = CalculateNewScrollOffset(viewRect.Left, viewRect.Right, rectangle.Left, rectangle.Right);
        viewRect.Y = CalculateNewScrollOffset(viewRect.Top, viewRect.Bottom, rectangle.Top, rectangle.Bottom);
        SetHorizontalOffset(viewRect.X);
        SetVerticalOffset(viewRect.Y);
        rectangle.Intersect(viewRect);
        rectangle.X -= viewRect.X;
        rectangle.Y -= viewRect.Y;
        return rectangle;
    }

    /// <summary>
    /// Chooses the new start of the view along one axis. A child that is fully inside the view, or
    /// that overhangs both edges, keeps the current offset. Otherwise the child's top or bottom is
    /// aligned with the matching view edge. With a view of 100–300, a child at 350–400 gives 400 −
    /// 200 = 200, and a child at 50–120 gives 50. A child larger than the view is aligned on its
    /// edge nearer the current view.
    /// </summary>
    private static double CalculateNewScrollOffset(double topView, double bottomView, double topChild, double bottomChild)
    {
        var topBeyondStart = topChild < topView && bottomChild < bottomView;
        var bottomBeyondEnd = bottomChild > bottomView && topChild > topView;
        var largerThanView = (bottomChild - topChild) > (bottomView - topView);

        if (!topBeyondStart && !bottomBeyondEnd)
            return topView;
        if ((topBeyondStart && !largerThanView) || (bottomBeyondEnd && largerThanView))
            return topChild;
        return bottomChild - (bottomView - topView);
    }

    public void SetHorizontalOffset(double offset)
    {
        // Clamps the offset to the range 0 to extent minus viewport. When the content is smaller
        // than the viewport the upper bound is negative, so the result is 0. Changes below 0.00001
        // are ignored so they do not cause layout passes.
        offset = Math.Max(0, Math.Min(offset, ExtentWidth - ViewportWidth));
        if (Math.Abs(offset - _horizontalOffset) > 0.00001)
        {
            _horizontalOffset = offset;
            Invalidate();
        }
    }

    public void SetVerticalOffset(double offset)
    {
        // Uses the same clamp and tolerance as SetHorizontalOffset. A real change invalidates
        // layout, so ArrangeOverride repositions the children with the new offset.
        offset = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));
        if (Math.Abs(offset - _verticalOffset) > 0.00001)
        {
            _verticalOffset = offset;
            Invalidate();
        }
    }

    protected void VerifyScrollData(Size viewport, Size extent)
    {
        // An unbounded viewport is treated as being as large as the content, so nothing can scroll
        // on that axis.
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

        // Existing offsets are clamped again against the new sizes. For example, with an extent of
        // 800, a viewport of 500 and an offset of 300, the offset becomes 100 if the extent
        // shrinks to 600.
        _horizontalOffset = Math.Max(0.0, Math.Min(_horizontalOffset, ExtentWidth - ViewportWidth));
        _verticalOffset = Math.Max(0.0, Math.Min(_verticalOffset, ExtentHeight - ViewportHeight));

        // Tells the owning ScrollViewer to read the extent, viewport and offsets again so its
        // scrollbars match.
        ScrollOwner?.InvalidateScrollInfo();
    }

    private void Invalidate()
    {
        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }
    #endregion
}
