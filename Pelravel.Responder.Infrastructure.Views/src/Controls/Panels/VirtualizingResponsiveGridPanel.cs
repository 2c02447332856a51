/*
 * Lays out items in a grid whose column count grows with the available width, so no column is
 * wider than MaxColumnWidth. All rows share one fixed height, with Spacing between cells. Measure
 * derives columns and cell size from the width, reports the height of all rows, and finds the rows
 * near VerticalOffset. It releases containers outside those rows and then realizes the rest.
 * Arrange subtracts VerticalOffset from each row's position, so this panel scrolls its own
 * children. Item changes drop containers and cached layout, and the next measure rebuilds both.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

public class VirtualizingResponsiveGridPanel : VerticalScrollingVirtualizingPanel
{
    /// <summary>
    /// The gap between columns and between rows. It is counted in the column count, the row pitch
    /// and the extent.
    /// </summary>
    public static readonly DependencyProperty SpacingProperty =
        DependencyProperty.Register(nameof(Spacing), typeof(double), typeof(VirtualizingResponsiveGridPanel),
            new FrameworkPropertyMetadata(12.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty MaxColumnWidthProperty =
        DependencyProperty.Register(nameof(MaxColumnWidth), typeof(double), typeof(VirtualizingResponsiveGridPanel),
            new FrameworkPropertyMetadata(780.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty RowHeightProperty =
        DependencyProperty.Register(nameof(RowHeight), typeof(double), typeof(VirtualizingResponsiveGridPanel),
            new FrameworkPropertyMetadata(500.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    private Size _childSize;

    private int _columnsPerRow;

    /// <summary>
    /// One extra row is realized above and below the visible rows.
    /// </summary>
    private const int RowBuffer = 1;

    public double Spacing
    {
        get => (double)GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public double MaxColumnWidth
    {
        get => (double)GetValue(MaxColumnWidthProperty);
        set => SetValue(MaxColumnWidthProperty, value);
    }

    public double RowHeight
    {
        get => (double)GetValue(RowHeightProperty);
        set => SetValue(RowHeightProperty, value);
    }

    protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
    {
        base.OnItemsChanged(sender, args);
        // Every change other than Add invalidates the child-to-item mapping, so all containers go.
        // Cached layout is cleared for every change, Add included.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Replace:
            case NotifyCollectionChangedAction.Move:
            case NotifyCollectionChangedAction.Reset:
                RemoveAllContainers();
                break;
        }

        ResetCachedValues();
        Invalidate();
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (!HasValidSize(availableSize))
            return base.MeasureOverride(availableSize);

        CalculateLayout(availableSize);

        // With no usable layout, the panel reports a zero-height extent so the scroll data shows
        // nothing to scroll.
        if (_childSize.IsEmpty || _columnsPerRow == 0)
        {
            VerifyScrollData(availableSize, new Size(availableSize.Width, 0d));
            return new Size(availableSize.Width, 0d);
        }

        Size extent = CalculateExtent(availableSize);
        (int startIndex, int endIndex) = CalculateVisibleItemRange(availableSize.Height);
        // Cleanup runs first, so the generator positions that RealizeItems reads already exclude
        // the released containers.
        CleanupItems(startIndex, endIndex);
        RealizeItems(availableSize, extent, startIndex, endIndex);

        return extent;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (_childSize.IsEmpty || _columnsPerRow == 0)
            return finalSize;

        for (int i = 0; i < InternalChildren.Count; i++)
        {
            UIElement child = InternalChildren[i];
            int itemIndex = GetItemIndexFromChildIndex(i);
            // Children with no item index are skipped.
            if (itemIndex < 0)
                continue;

            int row = itemIndex / _columnsPerRow;
            // Example: 3 columns of width 300 with spacing 12 put item 7 in row 2, column 1, at x
            // 312 and y 2*512 minus the offset.
            double x = (itemIndex % _columnsPerRow) * (_childSize.Width + Spacing);
            double y = row * (_childSize.Height + Spacing) - VerticalOffset;
            child.Arrange(new Rect(new Point(x, y), _childSize));
        }

        return finalSize;
    }

    private void CalculateLayout(Size availableSize)
    {
        double totalWidth = availableSize.Width;
        // Takes the fewest columns that keep each one within MaxColumnWidth, treating each column
        // as owning one gap. Example: width 1600, spacing 12 and max 780 give ceil(1612/792) = 3
        // columns, each (1600-24)/3 = 525.3 wide. A width of 1572 gives 2 columns of 780.
        int columnCount = Math.Max(1, (int)Math.Ceiling((totalWidth + Spacing) / (MaxColumnWidth + Spacing)));
        double childWidth = Math.Max(0, (totalWidth - (columnCount - 1) * Spacing) / columnCount);

        _columnsPerRow = columnCount;
        _childSize = new Size(childWidth, RowHeight);
    }

    private Size CalculateExtent(Size availableSize)
    {
        if (_childSize.IsEmpty || _columnsPerRow == 0)
            return new Size(availableSize.Width, 0d);

        int totalItems = GetItemCount();
        // There is no gap after the last row. Example: 7 items in 3 columns give 3*512-12 = 1524.
        // With no items the result is -12, which is clamped to 0.
        double totalHeight = (int)Math.Ceiling((double)totalItems / _columnsPerRow) * (_childSize.Height + Spacing) - Spacing;
        return new Size(availableSize.Width, Math.Max(0d, totalHeight));
    }

    private (int startIndex, int endIndex) CalculateVisibleItemRange(double viewportHeight)
    {
        if (_childSize.IsEmpty || _columnsPerRow == 0 || _childSize.Height <= 0)
            return (0, -1);

        int totalItems = GetItemCount();
        if (totalItems == 0)
            return (0, -1);

        double rowHeight = _childSize.Height + Spacing;
        double offset = VerticalOffset;
        int topRow = Math.Max(0, (int)(offset / rowHeight));
        // Uses the measure height while the scroll viewport height is not yet positive. One extra
        // row covers a partly shown row at the bottom.
        int visibleRows = (int)Math.Ceiling((ViewportHeight > 0 ? ViewportHeight : viewportHeight) / rowHeight) + 1;
        int bottomRow = topRow + visibleRows;
        int totalRows = (int)Math.Ceiling((double)totalItems / _columnsPerRow);
        int buffer = RowBuffer;
        int firstRow = Math.Max(0, topRow - buffer);
        int lastRow = Math.Min(totalRows - 1, bottomRow + buffer);
        int startIndex = firstRow * _columnsPerRow;
        // Example: offset 1100 with a row pitch of 512 gives top row 2. A viewport of 900 gives
        // bottom row 5, and the buffer widens this to rows 1 to 6. With 3 columns and 20 items
        // that is indexes 3 to 19.
        int endIndex = Math.Min(totalItems - 1, (lastRow + 1) * _columnsPerRow - 1);

        return (startIndex, endIndex);
    }

    private void RealizeItems(Size viewport, Size extent, int startIndex, int endIndex)
    {
        // An empty range still updates the scroll data, so the extent stays current.
        if (startIndex > endIndex || endIndex < 0)
        {
            VerifyScrollData(viewport, extent);
            return;
        }

        IItemContainerGenerator generator = GetItemContainerGenerator();
        GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(startIndex);
        int childIndex = startPosition.Offset == 0 ? startPosition.Index : startPosition.Index + 1;

        using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
        {
            for (int itemIndex = startIndex; itemIndex <= endIndex; itemIndex++, childIndex++)
            {
                var child = (UIElement)generator.GenerateNext(out bool newlyRealized);
                // The loop stops when the generator has no container to give.
                if (child == null)
                {
                    break;
                }

                if (newlyRealized || !InternalChildren.Contains(child))
                {
                    if (childIndex >= InternalChildren.Count)
                        AddInternalChild(child);
                    else
                        InsertInternalChild(childIndex, child);

                    generator.PrepareItemContainer(child);
                }

                child.Measure(_childSize);
            }
        }

        VerifyScrollData(viewport, extent);
    }

    private void CleanupItems(int startIndex, int endIndex)
    {
        IItemContainerGenerator generator = GetItemContainerGenerator();
        for (int i = InternalChildren.Count - 1; i >= 0; i--)
        {
            var position = new GeneratorPosition(i, 0);
            int itemIndex = generator.IndexFromGeneratorPosition(position);
            // Children with no item index are kept.
            if (itemIndex < 0)
                continue;

            if (itemIndex < startIndex || itemIndex > endIndex)
            {
                generator.Remove(position, 1);
                RemoveInternalChildRange(i, 1);
            }
        }
    }

    private void ResetCachedValues()
    {
        // Size.Empty makes the IsEmpty checks fail until the next measure recomputes the layout.
        _childSize = Size.Empty;
        _columnsPerRow = 0;
    }

    protected override void BringIndexIntoView(int index)
    {
        if (_childSize.IsEmpty || _columnsPerRow == 0)
            return;

        int totalItems = GetItemCount();
        if (index < 0 || index >= totalItems)
            return;

        int row = index / _columnsPerRow;
        double rowHeight = _childSize.Height + Spacing;
        double itemTop = row * rowHeight;

        // Scrolls as little as possible. An item above the viewport is aligned to the top edge,
        // and one below it is aligned to the bottom edge. Example: the row-4 top is at 2048,
        // height 500, offset 1000 and viewport 900, so the new offset is 1648.
        if (itemTop < VerticalOffset)
        {
            SetVerticalOffset(itemTop);
        }
        else if (itemTop + _childSize.Height > VerticalOffset + ViewportHeight)
        {
            SetVerticalOffset(itemTop + _childSize.Height - ViewportHeight);
        }
    }
}
