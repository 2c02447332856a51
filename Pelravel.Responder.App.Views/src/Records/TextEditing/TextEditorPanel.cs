/*
 * Lays out note items as a vertically scrolling column and acts as its own scroll provider for an
 * enclosing ScrollViewer. Children whose attached NoteType is Text take a full-width row of their
 * own, while every other child flows left to right and wraps to a new row when it would exceed the
 * available width. MeasureOverride and ArrangeOverride walk the children with the same row logic,
 * and both pass the resulting extent to VerifyScrollData, which stores extent and viewport,
 * re-clamps the offsets and notifies ScrollOwner. The scroll methods only change the stored
 * offsets and invalidate layout; ArrangeChild then shifts each child up by VerticalOffset and
 * flags whether it overlaps the visible window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;

// ReSharper disable once CheckNamespace

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorPanel : Panel, IScrollInfo
{
    /// <summary>
    /// Defaults to Text, so a child that never has this set is laid out as a full-width row rather
    /// than as a wrapping item.
    /// </summary>
    public static readonly DependencyProperty NoteTypeProperty =
        DependencyProperty.RegisterAttached(
            "NoteType",
            typeof(NoteItemType),
            typeof(TextEditorPanel),
            new FrameworkPropertyMetadata(
                NoteItemType.Text, // default value
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange
            )
        );

    public static void SetNoteType(UIElement element, NoteItemType value)
    {
        element.SetValue(NoteTypeProperty, value);
    }

    public static NoteItemType GetNoteType(UIElement element)
    {
        return (NoteItemType)element.GetValue(NoteTypeProperty);
    }

    /// <summary>
    /// Written by ArrangeChild for each child on every arrange; nothing in this panel reads it
    /// back, and its metadata does not trigger layout.
    /// </summary>
    public static readonly DependencyProperty MediaItemVisibilityProperty =
        DependencyProperty.RegisterAttached(
            "MediaItemVisibility",
            typeof(Visibility),
            typeof(TextEditorPanel),
            new FrameworkPropertyMetadata(
                Visibility.Collapsed // default value
            )
        );

    public static void SetMediaItemVisibility(UIElement element, Visibility value)
    {
        element.SetValue(MediaItemVisibilityProperty, value);
    }

    public static Visibility GetMediaItemVisibility(UIElement element)
    {
        return (Visibility)element.GetValue(MediaItemVisibilityProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Width is bounded so children lay out within the panel width, while height is unbounded
        // so each child reports its full natural height.
        var childAvailableSize = new Size(availableSize.Width, double.PositiveInfinity);
        var maxChildIndex = Children.Count - 1;

        var totalHeight = 0d;
        // Despite its name, horizontalOffset accumulates the top edge of the current row, and
        // totalHeight holds the width used so far in the current row of non-Text items.
        var horizontalOffset = 0d; 
        var currentRowHeight = 0d;

        foreach (var child in Children)
        {
            // ReSharper disable once PossibleClassNameEquality
            if (child is not UIElement element)
            {
                continue;
            }

            var noteType = GetNoteType(element);
            element.Measure(childAvailableSize);

            if (noteType == NoteItemType.Text)
            {
                // A Text child closes any open row of wrapping items by adding that row's height
                // before taking its own.
                horizontalOffset += currentRowHeight;
                var childHeight = element.DesiredSize.Height;
                // If the last child is Text, it either gets LastItemPadding extra below it or is
                // stretched to fill the rest of the viewport. Example: height 600, offset 200,
                // child 150 gives 350, not above 500, so the child becomes 400; a 350 child gives
                // 550, so it becomes 450.
                if (child == Children[maxChildIndex]) // last
                {
                    var totalHeightWithLastItemPadding = horizontalOffset + childHeight;
                    var minimumHeight = availableSize.Height - LastItemPadding;
                    childHeight = totalHeightWithLastItemPadding > minimumHeight
                        ? childHeight + LastItemPadding
                        : availableSize.Height - horizontalOffset;
                }
                horizontalOffset += childHeight;
                
                // Reset these values to force new row
                currentRowHeight = 0;
                totalHeight = 0;
            }
            else
            {
                var newWidth = totalHeight + element.DesiredSize.Width;
                // Wrap when the item would overflow; an item wider than the panel still starts its
                // own row at its desired width. Example: width 500, row at 400, item 150 gives
                // 550, so a new row starts with width 150.
                if (newWidth > availableSize.Width)
                {
                    horizontalOffset += currentRowHeight;
                    totalHeight = element.DesiredSize.Width;
                    currentRowHeight = element.DesiredSize.Height;
                }
                else
                {
                    totalHeight = newWidth;
                    currentRowHeight = Math.Max(currentRowHeight, element.DesiredSize.Height);
                }
            }
        }

        // When the available height is infinite this maximum is infinite too, so the desired size
        // falls back to the base measurement.
        var extentHeight = Math.Max(availableSize.Height, horizontalOffset + currentRowHeight);
        var desiredSize = double.IsInfinity(extentHeight)
            ? base.MeasureOverride(availableSize)
            : new Size(availableSize.Width, extentHeight);

        VerifyScrollData(availableSize, desiredSize);

        // The panel asks only for the viewport, with infinite dimensions replaced by the extent;
        // content beyond it is reached by scrolling rather than by growing the panel.
        return _viewport;
    }

    /// <summary>
    /// Extra height added below a last Text child, and also the distance from the viewport bottom
    /// within which that child is stretched to fill instead.
    /// </summary>
    private const double LastItemPadding = 100;

    /// <summary>
    /// Repeats MeasureOverride's row logic so that positions match the measured extent; a change to
    /// one loop must be mirrored in the other.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        var maxChildIndex = Children.Count - 1;

        var wordWrapPoint = 0d;
        var horizontalOffset = 0d;
        var currentLineHeight = 0d;

        foreach (UIElement child in Children)
        {
            if (GetNoteType(child) == NoteItemType.Text)
            {
                horizontalOffset += currentLineHeight;
                var childHeight = child.DesiredSize.Height;
                if (child == Children[maxChildIndex]) // last
                {
                    var totalHeightWithLastItemPadding = horizontalOffset + childHeight;
                    var minimumHeight = finalSize.Height - LastItemPadding;
                    childHeight = totalHeightWithLastItemPadding > minimumHeight
                        ? childHeight + LastItemPadding
                        : finalSize.Height - horizontalOffset;
                }
                // Text children are arranged at the full final width regardless of their desired
                // width.
                ArrangeChild(child, 0, horizontalOffset, finalSize.Width, childHeight, finalSize);
                horizontalOffset += childHeight;
                
                wordWrapPoint = 0;
                currentLineHeight = 0;
            }
            else
            {
                var newWidth = wordWrapPoint + child.DesiredSize.Width;

                if (newWidth > finalSize.Width)
                {
                    horizontalOffset += currentLineHeight;
                    // A wrapped item starts the new row at x = 0.
                    ArrangeChild(child, 0, horizontalOffset, child.DesiredSize.Width, child.DesiredSize.Height, finalSize);
                    wordWrapPoint = child.DesiredSize.Width;
                    currentLineHeight = child.DesiredSize.Height;
                }
                else
                {
                    ArrangeChild(child, wordWrapPoint, horizontalOffset, child.DesiredSize.Width, child.DesiredSize.Height, finalSize);
                    wordWrapPoint = newWidth;
                    currentLineHeight = Math.Max(currentLineHeight, child.DesiredSize.Height);
                }
            }
        }
        
        var extentHeight = Math.Max(finalSize.Height, horizontalOffset + currentLineHeight);
        // Recomputed with the final size, which can differ from the measure constraint.
        VerifyScrollData(finalSize, new Size(finalSize.Width, extentHeight));

        // The base implementation returns finalSize, so the panel occupies exactly the size it was
        // given.
        return base.ArrangeOverride(finalSize);
    }

    private void ArrangeChild(
        UIElement child,
        double x,
        double y,
        double width,
        double height,
        Size finalSize
    )
    {
        // Visibility is tested in content coordinates, before the scroll offset is subtracted,
        // against the window running from the offset down by the final height.
        var visibility = ExtentContainsItem(
            _verticalOffset,
            _verticalOffset + finalSize.Height,
            y, y + height
        )
            ? Visibility.Visible
            : Visibility.Collapsed;

        // Shifting by VerticalOffset is what makes scrolling move the content; children above the
        // window get a negative y.
        y -= VerticalOffset;
        var rect = new Rect(new Point(x, y), new Size(width, height));
        child.Arrange(rect);

        SetMediaItemVisibility(child, visibility);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // Forwards the click, after normal handling, to the nearest TextEditor ancestor if there
        // is one.
        var editor = this.FindVisualParent<TextEditor>();
        editor?.OnPanelMouseDown(e);
    }

    /// <summary>
    /// Inclusive overlap test: true if the item's top or bottom lies inside the range, or the item
    /// covers it entirely. Example: range 100–400 with item 400–450 is true because the item's top
    /// touches the range's bottom edge.
    /// </summary>
    private static bool ExtentContainsItem(double extentTop, double extentBottom, double itemTop, double itemBottom)
    {
        if (itemTop >= extentTop && itemTop <= extentBottom)
        {
            return true;
        }

        if (itemBottom >= extentTop && itemBottom <= extentBottom)
        {
            return true;
        }

        if (itemTop <= extentTop && itemBottom >= extentBottom)
        {
            return true;
        }

        return false;
    }

    public ScrollViewer? ScrollOwner { get; set; }
    public bool CanHorizontallyScroll { get; set; }
    public bool CanVerticallyScroll { get; set; }
    public double ExtentHeight => _extent.Height;
    public double ExtentWidth => _extent.Width;
    public double ViewportHeight => _viewport.Height;
    public double ViewportWidth => _viewport.Width;
    public double HorizontalOffset => _horizontalOffset;
    public double VerticalOffset => _verticalOffset;

    private double _verticalOffset;
    private double _horizontalOffset;
    private Size _extent;
    private Size _viewport;

    /// <summary>
    /// Pixels moved per line; LineUp and LineDown use it directly and the wheel multiplies it.
    /// </summary>
    private const double LineScrollUnit = 16;

    public void LineUp() => SetVerticalOffset(VerticalOffset - LineScrollUnit);
    public void LineDown() => SetVerticalOffset(VerticalOffset + LineScrollUnit);
    /// <summary>
    /// Every horizontal request passes 0, keeping the content at its left edge.
    /// </summary>
    public void LineLeft() => SetHorizontalOffset(0);
    public void LineRight() => SetHorizontalOffset(0);
    public void PageUp() => SetVerticalOffset(VerticalOffset - ViewportHeight);
    public void PageDown() => SetVerticalOffset(VerticalOffset + ViewportHeight);
    public void PageLeft() => SetHorizontalOffset(0);
    public void PageRight() => SetHorizontalOffset(0);

    /// <summary>
    /// With the system setting at 3 lines, one notch moves 48; a zero or negative setting falls
    /// back to a full page.
    /// </summary>
    public void MouseWheelUp()
    {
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

    public void MouseWheelLeft() => SetHorizontalOffset(0);

    public void MouseWheelRight() => SetHorizontalOffset(0);

    /// <summary>
    /// Scrolls just enough to bring rectangle, given in visual's coordinates, into view and returns
    /// its visible part in viewport coordinates; returns Rect.Empty for an empty rectangle, a null
    /// visual, the panel itself or a visual not inside the panel.
    /// </summary>
    public Rect MakeVisible(Visual visual, Rect rectangle)
    {
        if (rectangle.IsEmpty ||
            visual == null ||
            visual == this ||
            !IsAncestorOf(visual))
        {
            return Rect.Empty;
        }

        rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);

        var viewRect = new Rect(HorizontalOffset, VerticalOffset, ViewportWidth, ViewportHeight);
        // Adding the current offsets converts the rectangle from viewport to content coordinates
        // so it can be compared with viewRect.
        rectangle.X += viewRect.X;
        rectangle.Y += viewRect.Y;

        viewRect.X = CalculateNewScrollOffset(viewRect.Left, viewRect.Right, rectangle.Left, rectangle.Right);
        viewRect.Y = CalculateNewScrollOffset(viewRect.Top, viewRect.Bottom, rectangle.Top, rectangle.Bottom);

        SetHorizontalOffset(viewRect.X);
        SetVerticalOffset(viewRect.Y);

        // Intersecting with the new view and subtracting its origin yields the visible part in
        // viewport coordinates.
        rectangle.Intersect(viewRect);
        rectangle.X -= viewRect.X;
        rectangle.Y -= viewRect.Y;

        return rectangle;
    }

    /// <summary>
    /// Returns a new view top for one axis. A child wholly inside the view, or spanning past both
    /// edges, leaves it unchanged. Otherwise the view's top aligns with the child's top when the
    /// child lies above and fits, or lies below and is taller than the view; bottoms align in the
    /// other two cases. Example: view 100–400, child 450–500 gives 500 - 300 = 200.
    /// </summary>
    private static double CalculateNewScrollOffset(double topView, double bottomView, double topChild, double bottomChild)
    {
        var offBottom = topChild < topView && bottomChild < bottomView;
        var offTop = bottomChild > bottomView && topChild > topView;
        var pushTop = bottomChild - topChild > bottomView - topView;

        if (!offBottom && !offTop)
        {
            return topView;
        }

        return ((offBottom && !pushTop) || (offTop && pushTop)) ? topChild : bottomChild - (bottomView - topView);
    }

    public void SetHorizontalOffset(double offset)
    {
        // Clamps to 0 through extent minus viewport; Math.Max is applied last, so content narrower
        // than the viewport yields 0. Changes under 0.00001 are ignored so rounding noise doesn't
        // trigger re-layout.
        offset = Math.Max(0, Math.Min(offset, ExtentWidth - ViewportWidth));

        if (Math.Abs(offset - _horizontalOffset) > 0.00001)
        {
            _horizontalOffset = offset;
            Invalidate();
        }
    }

    public void SetVerticalOffset(double offset)
    {
        // Example: extent 1000, viewport 400, request 700 stores 600, and Invalidate then
        // re-arranges the children at the new offset.
        offset = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));

        if (Math.Abs(offset - _verticalOffset) > 0.00001)
        {
            _verticalOffset = offset;
            Invalidate();
        }
    }

    /// <summary>
    /// Called from both measure and arrange; re-clamping keeps offsets valid when content shrinks,
    /// so an offset of 600 becomes 200 if the extent drops to 600 with a 400 viewport. Notifying
    /// ScrollOwner lets it refresh its scrollbars from the new values.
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

        _horizontalOffset = Math.Max(0, Math.Min(_horizontalOffset, ExtentWidth - ViewportWidth));
        _verticalOffset = Math.Max(0, Math.Min(_verticalOffset, ExtentHeight - ViewportHeight));

        ScrollOwner?.InvalidateScrollInfo();
    }

    /// <summary>
    /// Needed because layout reads the offsets: arrange repositions the children by VerticalOffset
    /// and recomputes their visibility flags.
    /// </summary>
    private void Invalidate()
    {
        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }

}
