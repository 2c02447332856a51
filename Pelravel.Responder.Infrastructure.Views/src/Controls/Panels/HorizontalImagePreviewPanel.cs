/*
 * Lays out image previews left to right at their natural sizes, keeping as many as fit the
 * available width and dropping the rest. Measure generates containers in item order, measures each
 * with the full available size, stops at the first one that would overflow and then removes every
 * container past the kept count. Arrange places the kept children side by side, records the last
 * child's rectangle in _lastChildPosition, and the overlay uses it with the count of items that
 * have no container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

public class HorizontalImagePreviewPanel : VirtualizingOverflowPanel {
    /// <summary>
    /// Written only by ArrangeOverride and ResetCachedValues; the overlay reads it, so it reflects
    /// the most recent arrange.
    /// </summary>
    private Rect _lastChildPosition;

    protected override Size MeasureOverride(Size availableSize) {
        // Only the width must be finite; an unbounded height is allowed because children keep
        // their natural heights.
        if (!HasValidSize(availableSize))
            return Size.Empty;

        // Get the generator
        var generator = GetItemContainerGenerator();
        var itemCount = GetItemCount();

        // With no items the panel takes no space and no containers are generated.
        if (itemCount == 0)
            return new Size(0, 0);

        // Track what fits horizontally
        var accumulatedWidth = 0.0;
        var maxHeight = 0.0;
        var childrenCount = 0;

        // Use generator to create items progressively
        var startPos = generator.GeneratorPositionFromIndex(0);
        // Passing true lets generation begin at an already realized item so existing containers
        // are reused.
        using (generator.StartAt(startPos, GeneratorDirection.Forward, true)) {
            for (var i = 0; i < itemCount; i++) {
                var child = (UIElement?)generator.GenerateNext(out var isNewlyRealized);
                if (child == null) break;

                // Add child to visual tree if needed
                if (isNewlyRealized) {
                    // New containers go at the child index matching their item position, keeping
                    // children in item order.
                    if (childrenCount >= InternalChildren.Count) {
                        AddInternalChild(child);
                    } else {
                        InsertInternalChild(childrenCount, child);
                    }

                    generator.PrepareItemContainer(child);
                }

                // Measure the child
                child.Measure(availableSize);
                // The child is measured before the fit check, so the one that overflows still gets
                // a container and is removed only by the cleanup after the loop.
                var childSize = child.DesiredSize;

                // Check if this child fits in available space
                if (accumulatedWidth + childSize.Width > availableSize.Width && childrenCount > 0) {
                    // This child doesn't fit, stop here
                    break;
                }

                // A child is kept if it fits or is the first one, so an oversized first image
                // still shows; e.g. width 300 with widths 120, 120, 120 keeps two (240), stops at
                // the third (360) and keeps childrenCount at 2.
                accumulatedWidth += childSize.Width;
                maxHeight = Math.Max(maxHeight, childSize.Height);
                // childrenCount counts kept children and also serves as the insert index for the
                // next new container.
                childrenCount++;
            }
        }

        // Remove any extra children that didn't fit
        CleanupExcessChildren(childrenCount);

        // Return the size for the visible items
        return new Size(availableSize.Width, maxHeight);
    }

    protected override Size ArrangeOverride(Size finalSize) {
        // Reset position tracking
        var x = 0.0;
        // Starts empty so that with no children the overlay gets an empty rectangle.
        _lastChildPosition = Rect.Empty;

        // Arrange all visible children horizontally
        for (var index = 0; index < InternalChildren.Count; index++) {
            var child = InternalChildren[index];
            // Children get their measured size, not the panel's height, so shorter images stay at
            // their natural height.
            var size = child.DesiredSize;

            // Create rectangle for child position
            var childRect = new Rect(x, 0, size.Width, size.Height);
            child.Arrange(childRect);

            // Store last child position for overlay calculation
            _lastChildPosition = childRect;

            // Each child starts where the previous one ends, with no gaps.
            x += size.Width;
        }

        // The overlay is updated after all children are placed so it sees the final last position.
        UpdateOverlayVisual(finalSize);

        return finalSize;
    }

    protected override void OnRender(DrawingContext drawingContext) {
        base.OnRender(drawingContext);
        UpdateOverlayVisual(RenderSize);
    }

    private void UpdateOverlayVisual(Size panelSize) {
        // Calculate overflow based on actual children vs total items
        var totalItems = GetItemCount();
        var visibleItems = InternalChildren.Count;
        // Containers beyond the fitting ones were removed in measure, so this is the number of
        // items not shown, e.g. 10 items with 3 visible gives 7.
        var overflowCount = totalItems - visibleItems;

        // Update overlay with actual position and count
        UpdateOverlayVisual(panelSize, _lastChildPosition, overflowCount);
    }

    private void CleanupExcessChildren(int keepCount) {
        var generator = GetItemContainerGenerator();

        // Remove excess children from visual tree
        for (var i = InternalChildren.Count - 1; i >= keepCount; i--) {
            // Walking from the last child down keeps lower indices valid while removing; offset 0
            // addresses the realized container at child index i.
            var pos = new GeneratorPosition(i, 0);
            generator.Remove(pos, 1);
            // Generator and visual children are removed together so their positions stay aligned.
            RemoveInternalChildRange(i, 1);
        }
    }

    protected override void ResetCachedValues() {
        // Cleared before the base reset so no stale rectangle reaches the overlay.
        _lastChildPosition = Rect.Empty;
        base.ResetCachedValues();
    }

    private static bool HasValidSize(Size constraint) {
        // Only the width is checked, matching measure's need for a bounded width.
        return !(double.IsNaN(constraint.Width) || double.IsInfinity(constraint.Width));
    }
}
