/*
 * Lays out at most the first four image previews as cards filling the whole panel, with the shape
 * chosen by how many are realized and whether they are all portrait, all landscape or mixed.
 * Measure realizes up to four containers, measures them unconstrained to find their orientation
 * and stores it in _orientation; arrange then reuses that value and the same slot calculation, so
 * each child gets the rectangle it was measured with. An overlay is placed on the fourth slot with
 * the count of items beyond four, refreshed after arrange and on every render.
 */
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

/// <summary>
/// Only the first four items ever get containers here; further items only show up in the overlay's
/// count.
/// </summary>
public class CardImagePreviewPanel : VirtualizingOverflowPanel {
    /// <summary>
    /// Set in MeasureOverride and read by ArrangeOverride and the overlay, so arrange must follow a
    /// measure that ran with a finite size to see the current orientation.
    /// </summary>
    private ImageLayoutOrientation _orientation;

    protected override Size MeasureOverride(Size availableSize) {
        // An unbounded or NaN dimension cannot be split into slots, so layout falls back to the
        // base class and _orientation keeps its previous value.
        if (!HasValidSize(availableSize)) {
            return base.MeasureOverride(availableSize);
        }

        // Realize items and determine orientation
        _orientation = RealizeItems();

        // Measure children
        for (var i = 0; i < InternalChildren.Count; i++) {
            var child = InternalChildren[i];
            // Children not mapped to an item give a negative index and are skipped, so they are
            // neither measured nor arranged.
            var itemIndex = GetItemIndexFromChildIndex(i);

            if (itemIndex >= 0) {
                // Each child is measured with its slot's size, not its natural size, so it sizes
                // itself to the card it will be arranged in.
                var childPosition = DetermineChildPosition(_orientation, availableSize, itemIndex);
                child.Measure(childPosition.Size);
            }
        }

        // The panel claims the full available size, because the cards always cover the whole area.
        return availableSize;
    }

    protected override Size ArrangeOverride(Size finalSize) {
        // Arrange children
        for (var i = 0; i < InternalChildren.Count; i++) {
            var child = InternalChildren[i];
            var itemIndex = GetItemIndexFromChildIndex(i);

            if (itemIndex >= 0) {
                // The same orientation and child count as in measure give the same rectangles, so
                // arranged slots match the measured ones.
                var childPosition = DetermineChildPosition(_orientation, finalSize, itemIndex);
                child.Arrange(childPosition);
            }
        }

        // The overlay is placed only after the children have final positions.
        UpdateOverlayVisual(finalSize);

        return finalSize;
    }

    protected override void OnRender(System.Windows.Media.DrawingContext dc) {
        base.OnRender(dc);
        // Refreshing on render keeps the overlay in step with RenderSize even when no arrange pass
        // ran.
        UpdateOverlayVisual(RenderSize);
    }

    protected void UpdateOverlayVisual(Size finalSize) {
        // Always position overlay on the last (4th) image position
        const int overlayPosition = 3;

        // Calculate remaining count: total items minus the 4 visible ones
        var itemCount = GetItemCount();
        // For example, 7 items gives 3 hidden and 3 items gives 0; the total counts all items, not
        // just realized ones.
        var remainingCount = Math.Max(itemCount - 4, 0);

        // Get the position for the last image slot
        var lastImagePosition = DetermineChildPosition(_orientation, finalSize, overlayPosition);
        // The slot for index 3 comes from the same table as the children, so with four or more
        // children it is the bottom-right cell or the fourth column.
        UpdateOverlayVisual(finalSize, lastImagePosition, remainingCount);
    }

    private ImageLayoutOrientation RealizeItems() {
        // Stays null until the first child is seen; if no child is generated the result falls back
        // to Mixed.
        ImageLayoutOrientation? orientation = null;
        // An infinite size lets each image report its natural width and height, which the
        // orientation check compares.
        var availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        var generator = GetItemContainerGenerator();
        var startPos = generator.GeneratorPositionFromIndex(0);
        // Offset 0 means index 0 already has a realized container at that child index; otherwise
        // the new one goes right after the reported position.
        var childIndex = startPos.Offset == 0 ? startPos.Index : startPos.Index + 1;

        // Passing true allows generation to start at an item that is already realized, so existing
        // containers are returned instead of duplicated.
        using (generator.StartAt(startPos, GeneratorDirection.Forward, true)) {
            // Only generate 4 items maximum
            for (var i = 0; i <= 3; i++) {
                // GenerateNext returns null once the items run out, so fewer than four items
                // simply end the loop early.
                var child = (UIElement?)generator.GenerateNext(out var isNewlyRealized);
                if (child == null) break;

                // A reused container that is missing from the children is inserted as well,
                // keeping the generator and the visual children in the same order.
                if (isNewlyRealized || !InternalChildren.Contains(child)) {
                    if (childIndex >= InternalChildren.Count) {
                        AddInternalChild(child);
                    } else {
                        InsertInternalChild(childIndex, child);
                    }

                    // The container is prepared only after it is in the children, so item
                    // templates and bindings apply to an element already in the tree.
                    generator.PrepareItemContainer(child);
                }

                // This unconstrained measure is only for orientation; MeasureOverride measures
                // again with the slot size.
                child.Measure(availableSize);
                // Children are folded in one at a time, so one differing child turns the whole set
                // Mixed.
                orientation = DetermineOrientation(orientation, child);
                childIndex++;
            }
        }

        // With no children the value is Mixed, which sends three- and four-item layouts to their
        // non-portrait shapes.
        return orientation ?? ImageLayoutOrientation.Mixed;
    }

    private ImageLayoutOrientation DetermineOrientation(ImageLayoutOrientation? orientation, UIElement child) {
        var childOrientation = DetermineChildOrientation(child);

        if (orientation == null)
            return childOrientation;

        // Once Mixed, the result stays Mixed; otherwise it stays as it is only while every child
        // matches, e.g. Portrait, Portrait, Landscape gives Mixed.
        return orientation == ImageLayoutOrientation.Mixed || orientation != childOrientation
            ? ImageLayoutOrientation.Mixed
            : (ImageLayoutOrientation)orientation;
    }

    private ImageLayoutOrientation DetermineChildOrientation(UIElement child) {
        // An orientation set on the element through ImageExtensions takes precedence over the
        // measured size.
        var orientation = ImageExtensions.GetOrientation(child);
        if (orientation != null)
            return (ImageLayoutOrientation)orientation;

        // Equal width and height count as Landscape, so square images join landscape sets.
        return child.DesiredSize.Width < child.DesiredSize.Height
            ? ImageLayoutOrientation.Portrait
            : ImageLayoutOrientation.Landscape;
    }

    private Rect DetermineChildPosition(ImageLayoutOrientation orientation, Size finalSize, int index) {
        // The layout depends on the realized children, not the total item count, so hidden items
        // never change the shapes.
        var childCount = InternalChildren.Count;

        // Layout for 2 items
        if (childCount == 2) {
            // Two children always sit side by side in equal halves, whatever their orientation;
            // e.g. 400x200 gives (0,0,200,200) and (200,0,200,200).
            return index == 0
                ? new Rect(0, 0, finalSize.Width / 2, finalSize.Height)
                : new Rect(finalSize.Width / 2, 0, finalSize.Width / 2, finalSize.Height);
        }

        // Layout for 3 items
        if (childCount == 3) {
            // Only an all-portrait set gets three columns; landscape and mixed sets fall through
            // to one wide card on top and two halves below, e.g. 400x200 gives (0,0,400,100),
            // (0,100,200,100) and (200,100,200,100).
            if (orientation == ImageLayoutOrientation.Portrait) {
                return index switch {
                    0 => new Rect(0, 0, finalSize.Width / 3, finalSize.Height),
                    1 => new Rect(finalSize.Width / 3, 0, finalSize.Width / 3, finalSize.Height),
                    _ => new Rect(2 * finalSize.Width / 3, 0, finalSize.Width / 3, finalSize.Height)
                };
            }

            // Landscape layout for 3 items
            return index switch {
                0 => new Rect(0, 0, finalSize.Width, finalSize.Height / 2),
                1 => new Rect(0, finalSize.Height / 2, finalSize.Width / 2, finalSize.Height / 2),
                _ => new Rect(finalSize.Width / 2, finalSize.Height / 2, finalSize.Width / 2, finalSize.Height / 2)
            };
        }

        // Layout for 4+ items (only render first 4)
        if (childCount >= 4) {
            // All-portrait sets get four equal columns, and landscape or mixed sets a 2x2 grid;
            // any index past 2 takes the last cell.
            if (orientation == ImageLayoutOrientation.Portrait) {
                return index switch {
                    0 => new Rect(0, 0, finalSize.Width / 4, finalSize.Height),
                    1 => new Rect(finalSize.Width / 4, 0, finalSize.Width / 4, finalSize.Height),
                    2 => new Rect(2 * finalSize.Width / 4, 0, finalSize.Width / 4, finalSize.Height),
                    _ => new Rect(3 * finalSize.Width / 4, 0, finalSize.Width / 4, finalSize.Height)
                };
            }

            // Landscape layout for 4+ items (2x2 grid)
            return index switch {
                0 => new Rect(0, 0, finalSize.Width / 2, finalSize.Height / 2),
                1 => new Rect(finalSize.Width / 2, 0, finalSize.Width / 2, finalSize.Height / 2),
                2 => new Rect(0, finalSize.Height / 2, finalSize.Width / 2, finalSize.Height / 2),
                _ => new Rect(finalSize.Width / 2, finalSize.Height / 2, finalSize.Width / 2, finalSize.Height / 2)
            };
        }

        // Fallback for single item
        return new Rect(finalSize);
    }

    protected override void ResetCachedValues() {
        base.ResetCachedValues();
        // Mixed is the neutral value used when no children have been seen, so stale orientation
        // does not carry into the next layout.
        _orientation = ImageLayoutOrientation.Mixed;
    }

    private static bool HasValidSize(Size constraint) {
        // Both dimensions must be finite here, because the cards divide the height as well as the
        // width.
        return !(double.IsNaN(constraint.Width) || double.IsInfinity(constraint.Width)
                 || double.IsNaN(constraint.Height) || double.IsInfinity(constraint.Height));
    }
}
