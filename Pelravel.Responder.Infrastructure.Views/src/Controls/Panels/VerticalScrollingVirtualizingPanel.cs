/*
 * A base virtualizing panel that implements IScrollInfo for vertical scrolling only. Derived
 * panels report their viewport and extent through VerifyScrollData, which clamps the stored
 * offsets and tells the owning ScrollViewer to refresh. Scroll commands change the vertical offset
 * by fixed lines, pages or wheel steps, every horizontal command resets the horizontal offset to
 * zero, and any real offset change triggers a new measure, arrange and render. It also wraps item
 * generator access for subclasses.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

/// <summary>
/// Derived panels must call VerifyScrollData during layout; without it extent and viewport stay
/// zero and every offset clamps to 0.
/// </summary>
public abstract class VerticalScrollingVirtualizingPanel : VirtualizingPanel, IScrollInfo {
    /// <summary>
    /// One line step in device-independent pixels; a mouse wheel step with a system setting of 3
    /// lines moves 48.
    /// </summary>
    private const double LineScrollUnit = 16.0;

    private double _verticalOffset;
    private double _horizontalOffset;
    /// <summary>
    /// Extent is the full content size and viewport the visible part; the two bound every offset.
    /// </summary>
    private Size _extent;
    private Size _viewport;

    // IScrollInfo Properties
    public ScrollViewer? ScrollOwner { get; set; }
    public bool CanHorizontallyScroll { get; set; }
    public bool CanVerticallyScroll { get; set; }
    public double ExtentHeight => _extent.Height;
    public double ExtentWidth => _extent.Width;
    public double ViewportHeight => _viewport.Height;
    public double ViewportWidth => _viewport.Width;
    public double HorizontalOffset => _horizontalOffset;
    public double VerticalOffset => _verticalOffset;

    protected IItemContainerGenerator GetItemContainerGenerator() {
        _ = InternalChildren; // Here just to make sure the ItemContainerGenerator exists.
        return ItemContainerGenerator;
    }

    protected int GetItemCount() {
        // Only a concrete ItemContainerGenerator exposes its item list; any other generator
        // reports zero items.
        return GetItemContainerGenerator() is ItemContainerGenerator { Items: ReadOnlyCollection<Object> itemList }
            ? itemList.Count
            : 0;
    }

    protected int GetItemIndexFromChildIndex(int childIndex) {
        var generatorPosition = new GeneratorPosition(childIndex, 0);
        // Offset 0 addresses the realized container at that child index; the result is negative
        // for a position with no item, which callers skip.
        return GetItemContainerGenerator().IndexFromGeneratorPosition(generatorPosition);
    }

    protected void RemoveAllContainers() {
        // Containers are released from the generator before the visual children are removed, so
        // both go empty together.
        GetItemContainerGenerator().RemoveAll();
        RemoveInternalChildRange(0, InternalChildren.Count);
    }

    protected bool HasValidSize(Size constraint) {
        // Only the width must be finite; height may be unbounded for vertical content.
        return !(double.IsNaN(constraint.Width) || double.IsInfinity(constraint.Width));
    }

    // IScrollInfo Methods
    public void LineUp() => SetVerticalOffset(VerticalOffset - LineScrollUnit);
    public void LineDown() => SetVerticalOffset(VerticalOffset + LineScrollUnit);
    /// <summary>
    /// Horizontal scrolling is not supported, so every horizontal command sets the offset to 0.
    /// </summary>
    public void LineLeft() => SetHorizontalOffset(0);
    public void LineRight() => SetHorizontalOffset(0);
    public void PageUp() => SetVerticalOffset(VerticalOffset - ViewportHeight);
    /// <summary>
    /// A page is one viewport height, clamped by SetVerticalOffset at the ends.
    /// </summary>
    public void PageDown() => SetVerticalOffset(VerticalOffset + ViewportHeight);
    public void PageLeft() => SetHorizontalOffset(0);
    public void PageRight() => SetHorizontalOffset(0);

    public void MouseWheelUp() {
        // A non-positive WheelScrollLines falls back to paging, since it does not give a usable
        // line count.
        if (SystemParameters.WheelScrollLines > 0) {
            SetVerticalOffset(VerticalOffset - SystemParameters.WheelScrollLines * LineScrollUnit);
        }
        else {
            PageUp();
        }
    }

    public void MouseWheelDown() {
        if (SystemParameters.WheelScrollLines > 0) {
            SetVerticalOffset(VerticalOffset + SystemParameters.WheelScrollLines * LineScrollUnit);
        }
        else {
            PageDown();
        }
    }

    public void MouseWheelLeft() => SetHorizontalOffset(0);
    public void MouseWheelRight() => SetHorizontalOffset(0);

    public Rect MakeVisible(Visual visual, Rect rectangle) {
        // Empty rectangles, this panel itself and elements outside its visual tree are not
        // scrolled to and give Rect.Empty.
        if (rectangle.IsEmpty || visual == null || visual == this || !IsAncestorOf(visual))
            return Rect.Empty;

        // The rectangle is mapped into panel coordinates, then shifted by the current offsets to
        // content coordinates.
        rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);
        var viewRect = new Rect(HorizontalOffset, VerticalOffset, ViewportWidth, ViewportHeight);

        rectangle.X += viewRect.X;
        rectangle.Y += viewRect.Y;

        // Each axis is solved on its own, but the horizontal result is still clamped to 0 when
        // applied.
        viewRect.X = CalculateNewScrollOffset(viewRect.Left, viewRect.Right, rectangle.Left, rectangle.Right);
        viewRect.Y = CalculateNewScrollOffset(viewRect.Top, viewRect.Bottom, rectangle.Top, rectangle.Bottom);

        SetHorizontalOffset(viewRect.X);
        SetVerticalOffset(viewRect.Y);

        // The part of the target in the new view is returned, shifted back to viewport
        // coordinates.
        rectangle.Intersect(viewRect);
        rectangle.X -= viewRect.X;
        rectangle.Y -= viewRect.Y;

        return rectangle;
    }

    private static double CalculateNewScrollOffset(double topView, double bottomView, double topChild,
        double bottomChild) {
        // With view 100–400, a child at 50–150 sets offBottom and scrolls its top to 50; one at
        // 350–500 sets offTop and gives 500 − 300 = 200.
        var offBottom = topChild < topView && bottomChild < bottomView;
        var offTop = bottomChild > bottomView && topChild > topView;
        var tooLarge = (bottomChild - topChild) > (bottomView - topView);

        // A child fully inside the view, or spanning both edges, keeps the current offset; a child
        // taller than the view and starting below its top aligns its top instead, e.g. 350–800
        // gives 350.
        return !offBottom && !offTop
            ? topView
            : (offBottom && !tooLarge) || (offTop && tooLarge)
                ? topChild
                : bottomChild - (bottomView - topView);
    }

    public void SetHorizontalOffset(double offset) {
        // The offset stays between 0 and extent minus viewport, e.g. extent 1000 and viewport 300
        // turn 800 into 700; content smaller than the view always gives 0.
        offset = Math.Max(0, Math.Min(offset, ExtentWidth - ViewportWidth));
        // Changes below this tolerance are ignored so that floating-point noise does not trigger a
        // new layout.
        if (Math.Abs(offset - _horizontalOffset) > 0.00001) {
            _horizontalOffset = offset;
            Invalidate();
        }
    }

    public void SetVerticalOffset(double offset) {
        offset = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));
        if (Math.Abs(offset - _verticalOffset) > 0.00001) {
            _verticalOffset = offset;
            Invalidate();
        }
    }

    protected void VerifyScrollData(Size viewport, Size extent) {
        // An unbounded viewport is treated as showing the whole extent, so the maximum offset
        // becomes 0.
        if (double.IsInfinity(viewport.Width)) {
            viewport.Width = extent.Width;
        }

        if (double.IsInfinity(viewport.Height)) {
            viewport.Height = extent.Height;
        }

        _extent = extent;
        _viewport = viewport;

        // Offsets are clamped again because the extent may have shrunk since they were set.
        _horizontalOffset = Math.Max(0, Math.Min(_horizontalOffset, ExtentWidth - ViewportWidth));
        _verticalOffset = Math.Max(0, Math.Min(_verticalOffset, ExtentHeight - ViewportHeight));

        // The owning ScrollViewer rereads extent, viewport and offsets so its scrollbars match.
        ScrollOwner?.InvalidateScrollInfo();
    }

    protected void Invalidate() {
        // Measure, arrange and render are all requested because an offset change alters which
        // items are realized and where they are drawn.
        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }
}
