/*
 * Lays out a list's items left to right in rows of equal-sized cells, and only keeps containers
 * for the rows around the visible area. Each measure pass takes the cell size from the first item
 * and works out how many cells fit across. It then computes the full scrolled height as the
 * extent, removes containers outside the visible index range and generates the ones inside it.
 * Arrange places each realized child by its item index, shifted up by the vertical offset. The
 * cached cell size and row width are shared by measure, arrange and scrolling, and are cleared
 * whenever the items change.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

public class VirtualizingWrapPanel : VerticalScrollingVirtualizingPanel
{
    /// <summary>
    /// Number of extra rows realized above and below the visible rows, so a small scroll does not
    /// show empty space.
    /// </summary>
    private const int RowBuffer = 1;

    /// <summary>
    /// Size of the first item's container; every item is arranged in a cell of this size.
    /// </summary>
    private Size _childSize;
    /// <summary>
    /// Items per row from the last measure; zero means no measure has set it yet, and arrange and
    /// scrolling then do nothing.
    /// </summary>
    private int _itemsPerRow;

    /// <summary>
    /// Handles changes to the items collection. Adds keep the existing containers, while the other
    /// actions clear them all because their item-to-child mapping may no longer hold.
    /// </summary>
    protected override void OnItemsChanged(
        object? sender, ItemsChangedEventArgs args)
    {
        base.OnItemsChanged(sender, args);

        if (args.Action is NotifyCollectionChangedAction.Remove
            or NotifyCollectionChangedAction.Replace
            or NotifyCollectionChangedAction.Move
            or NotifyCollectionChangedAction.Reset)
        {
            RemoveAllContainers();
        }

        // Clearing the cache makes arrange and BringIndexIntoView no-ops until the measure pass
        // triggered here has recomputed the cell size and row width.
        ResetCachedValues();
        Invalidate();
    }

    /// <summary>
    /// Returns the extent (full width, total rows times cell height) as the desired size, after
    /// realizing only the visible range.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        if (!HasValidSize(availableSize))
        {
            return base.MeasureOverride(availableSize);
        }

        // Recomputed on every measure, so a change in the first item's size relayouts all cells.
        _childSize = CalculateChildSize(availableSize);
        if (_childSize.IsEmpty)
        {
            VerifyScrollData(availableSize, new Size(availableSize.Width, 0));
            return new Size(availableSize.Width, 0);
        }

        // At least one cell per row even when the panel is narrower than a cell; for example, a
        // width of 500 and a cell width of 120 gives 4 per row.
        _itemsPerRow = Math.Max(
            1, (int)(availableSize.Width / _childSize.Width));

        var extent = CalculateExtent(availableSize);
        var (startIndex, endIndex) =
            CalculateVisibleItemRange(availableSize.Height);
        // Removal runs before realization, so containers that scrolled out are gone before new
        // ones are inserted at their child positions.
        CleanupItems(startIndex, endIndex);
        RealizeItems(availableSize, extent, startIndex, endIndex);

        return extent;
    }

    /// <summary>
    /// Example: with 3 items per row, item 7 sits in row 2, column 1, at x = one cell width and y =
    /// two cell heights minus the vertical offset.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        if (_childSize.IsEmpty || _itemsPerRow == 0)
        {
            return finalSize;
        }

        for (int childIndex = 0;
             childIndex < InternalChildren.Count;
             childIndex++)
        {
            var child = InternalChildren[childIndex];
            var itemIndex = GetItemIndexFromChildIndex(childIndex);
            if (itemIndex < 0)
            {
                continue;
            }

            var rowIndex = itemIndex / _itemsPerRow;
            var indexInRow = itemIndex % _itemsPerRow;
            double x = indexInRow * _childSize.Width;
            double y = rowIndex * _childSize.Height - VerticalOffset;
            child.Arrange(new Rect(new Point(x, y), _childSize));
        }

        return finalSize;
    }

    /// <summary>
    /// Realizes the first item's container (keeping it among the children) and measures it with the
    /// available width and unlimited height; returns Size.Empty when there are no items or no
    /// container is produced.
    /// </summary>
    private Size CalculateChildSize(Size availableSize)
    {
        var generator = GetItemContainerGenerator();
        if (GetItemCount() == 0)
        {
            return Size.Empty;
        }

        // A generator position from index -1 starts generation at the first item.
        var position = generator.GeneratorPositionFromIndex(-1);
        using (generator.StartAt(position, GeneratorDirection.Forward, true))
        {
            var child = (UIElement)generator.GenerateNext(out bool newlyRealized);
            if (child is not null)
            {
                if (newlyRealized || !InternalChildren.Contains(child))
                {
                    if (InternalChildren.Count == 0)
                    {
                        AddInternalChild(child);
                    }
                    else
                    {
                        // The first item belongs first in child order, so it goes at index 0 in
                        // front of any children already present.
                        InsertInternalChild(0, child);
                    }

                    generator.PrepareItemContainer(child);
                }

                child.Measure(
                    new Size(
                        availableSize.Width,
                        double.PositiveInfinity));
                return child.DesiredSize;
            }
        }

        return Size.Empty;
    }

    /// <summary>
    /// Example: 10 items at 4 per row gives ceil(2.5) = 3 rows, so the height is three cell
    /// heights.
    /// </summary>
    private Size CalculateExtent(Size availableSize)
    {
        if (_childSize.IsEmpty || _itemsPerRow == 0)
        {
            return new Size(availableSize.Width, 0);
        }

        var itemCount = GetItemCount();
        double rowCount = (int)Math.Ceiling(
            (double)itemCount / _itemsPerRow);
        double height = rowCount * _childSize.Height;
        return new Size(availableSize.Width, height);
    }

    /// <summary>
    /// Returns the first and last item index to keep realized, or (0, -1) for an empty range.
    /// Example: 100 items, 4 per row, cell height 50, offset 120 and viewport 200 give first
    /// visible row 2, visible rows 5, start row 1, end row 8, so the range is 4 to 35.
    /// </summary>
    private (int startIndex, int endIndex) CalculateVisibleItemRange(
        double viewportHeight)
    {
        if (_childSize.IsEmpty
            || _itemsPerRow == 0
            || _childSize.Height <= 0)
        {
            return (0, -1);
        }

        var itemCount = GetItemCount();
        if (itemCount == 0)
        {
            return (0, -1);
        }

        double offset = VerticalOffset;
        var firstVisibleRow = Math.Max(
            0,
            (int)(offset / _childSize.Height));

        // The scroll viewport height is used once it is known; before that, the height passed to
        // measure stands in.
        double viewportSize = ViewportHeight > 0 ? ViewportHeight : viewportHeight;
        // The added row covers a partly shown row at the bottom when the offset is not a multiple
        // of the cell height.
        var visibleRows = (int)Math.Ceiling(
            viewportSize / _childSize.Height) + 1;
        var lastVisibleRow = firstVisibleRow + visibleRows;

        var totalRows = (int)Math.Ceiling(
            (double)itemCount / _itemsPerRow);
        var startRow = Math.Max(0, firstVisibleRow - RowBuffer);
        var endRow = Math.Min(
            totalRows - 1,
            lastVisibleRow + RowBuffer);

        var startIndex = startRow * _itemsPerRow;
        var endIndex = Math.Min(
            itemCount - 1,
            ((endRow + 1) * _itemsPerRow) - 1);

        return (startIndex, endIndex);
    }

    /// <summary>
    /// Generates and measures containers for items startIndex through endIndex, inserting each at
    /// the child position that keeps children in item order, then reports the viewport and extent
    /// to scrolling. An empty range only reports the scroll data.
    /// </summary>
    private void RealizeItems(
        Size viewport,
        Size extent,
        int startIndex,
        int endIndex)
    {
        // Children are measured without limits; arrange still places them in cells of the first
        // item's size.
        var panelSize =
            new Size(
                double.PositiveInfinity,
                double.PositiveInfinity);

        if (startIndex > endIndex || endIndex < 0)
        {
            VerifyScrollData(viewport, extent);
            return;
        }

        var generator = GetItemContainerGenerator();
        var startPosition = generator.GeneratorPositionFromIndex(
            startIndex);
        // An offset of 0 means the start item already has a container at that child index;
        // otherwise the position points just past the nearest realized item, so the new child goes
        // one after it.
        var childIndex =
            startPosition.Offset == 0
                ? startPosition.Index
                : startPosition.Index + 1;

        using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
        {
            for (var itemIndex = startIndex; itemIndex <= endIndex; itemIndex++)
            {
                var child = (UIElement)generator.GenerateNext(out bool newlyRealized);
                if (child is null)
                {
                    break;
                }

                // Only containers that are new, or not yet among the children, are added and
                // prepared; existing ones are just measured again.
                if (newlyRealized || !InternalChildren.Contains(child))
                {
                    if (childIndex >= InternalChildren.Count)
                    {
                        AddInternalChild(child);
                    }
                    else
                    {
                        InsertInternalChild(childIndex, child);
                    }

                    generator.PrepareItemContainer(child);
                }

                child.Measure(panelSize);
                childIndex++;
            }
        }

        VerifyScrollData(viewport, extent);
    }

    /// <summary>
    /// Walks children from the end so removing one does not shift the indexes still to be visited,
    /// and discards the container of each item outside the range.
    /// </summary>
    private void CleanupItems(
        int startIndex,
        int endIndex)
    {
        var generator = GetItemContainerGenerator();

        for (var i = InternalChildren.Count - 1; i >= 0; i--)
        {
            var childPosition = new GeneratorPosition(i, 0);
            var itemIndex = generator.IndexFromGeneratorPosition(
                childPosition);
            // Item 0's container is kept, because CalculateChildSize realizes it on every measure
            // to size the cells.
            if (itemIndex == 0)
            {
                continue;
            }

            if (itemIndex < startIndex || itemIndex > endIndex)
            {
                generator.Remove(childPosition, 1);
                RemoveInternalChildRange(i, 1);
            }
        }
    }

    /// <summary>
    /// Clears the cached layout so the next measure derives it again from the first item.
    /// </summary>
    private void ResetCachedValues()
    {
        _childSize = Size.Empty;
        _itemsPerRow = 0;
    }

    /// <summary>
    /// Scrolls the least distance needed for the row holding index to be fully visible;
    /// out-of-range indexes and an unmeasured panel are ignored.
    /// </summary>
    protected override void BringIndexIntoView(int index)
    {
        if (_childSize.IsEmpty || _itemsPerRow == 0)
        {
            return;
        }

        var itemCount = GetItemCount();
        if (index < 0 || index >= itemCount)
        {
            return;
        }

        var rowIndex = index / _itemsPerRow;
        var y = rowIndex * _childSize.Height;
        // A row above the viewport is aligned to the top edge.
        if (y < VerticalOffset)
        {
            SetVerticalOffset(y);
            return;
        }

        // A row below the viewport is aligned to the bottom edge. Example: cell height 50, row y
        // 400, offset 100 and viewport 300 give a new offset of 150.
        if (y + _childSize.Height > VerticalOffset + ViewportHeight)
        {
            SetVerticalOffset(y + _childSize.Height - ViewportHeight);
        }
    }
}
