/*
 * Lays out items in a grid of equal cells, all sized from the first item's container, and
 * virtualizes them inside a grouped list. Measure sizes one cell from the first item and reports
 * the height of all rows. It then reads the viewport from the owning group's hierarchical scroll
 * info, realizes containers for the rows it covers plus a buffer, and releases the rest. Arrange
 * places each realized container by its item index, row by row. Removed, replaced, reset or moved
 * items drop their containers at the generator's reported position, and the next measure rebuilds
 * them.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

public class VirtualizingGridPanel : VerticalScrollingVirtualizingPanel
{
    /// <summary>
    /// Number of equal-width cells per row; arrange, extent and the realized range all divide item
    /// indexes by it.
    /// </summary>
    public static readonly DependencyProperty ColumnsProperty =
        DependencyProperty.Register(nameof(Columns), typeof(int), typeof(VirtualizingGridPanel),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// When this is true on the first item's container, that cell is measured at the panel's full
    /// width instead of one column's width. Every cell shares that size.
    /// </summary>
    public static readonly DependencyProperty IsDummyItemProperty =
    DependencyProperty.RegisterAttached("IsDummyItem", typeof(bool), typeof(VirtualizingGridPanel),
        new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Cell size shared by every container. It is recomputed at the start of each valid measure and
    /// read again by arrange.
    /// </summary>
    private Size _childSize;

    private DependencyObject _itemsOwner;

    /// <summary>
    /// Extra rows realized above and below the rows the viewport covers.
    /// </summary>
    private const int RowBuffer = 2;

    /// <summary>
    /// Opts the panel into WPF's hierarchical scrolling and virtualization, which an item panel
    /// inside a grouped list takes part in.
    /// </summary>
    protected override bool CanHierarchicallyScrollAndVirtualizeCore => true;

    public int Columns
    {
        get => (int)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    public static void SetIsDummyItem(UIElement element, bool value) => element.SetValue(IsDummyItemProperty, value);

    public static bool GetIsDummyItem(UIElement element) => (bool)element.GetValue(IsDummyItemProperty);

    /// <summary>
    /// Looked up through a non-public ItemsControl method by reflection on first read, then cached
    /// for the panel's lifetime. MeasureGrouped reads it as the group's scroll info.
    /// </summary>
    protected DependencyObject ItemsOwner
    {
        get
        {
            // GetItemsOwnerInternal(this) from ItemsControl
            if (_itemsOwner == null)
            {
                MethodInfo methodInfo = typeof(ItemsControl).GetMethod("GetItemsOwnerInternal", BindingFlags.NonPublic | BindingFlags.Static, null, [typeof(DependencyObject)], null);
                _itemsOwner = (DependencyObject)methodInfo.Invoke(null, [this]);
            }

            return _itemsOwner;
        }
    }


    protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
    {
        // Base handling runs first. Then the UI range at the event's position is dropped so the
        // children stay in step with the generator. Added items need nothing here because the next
        // measure realizes them.
        base.OnItemsChanged(sender, args);
        switch (args.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
            case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                // A move uses the old position, because that is where the moved containers sat.
                RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                break;
        }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // Cell size is computed first, because both the extent and the realized range divide by
        // it.
        if (HasValidSize(availableSize))
        {
            _childSize = CalculateChildSize(availableSize);
            Size extent = CalculateExtent(availableSize);
            MeasureGrouped(extent);
            // The desired size is the full extent, so the group grows to hold every row and the
            // enclosing scroller does the scrolling.
            return extent;
        }

        return base.MeasureOverride(availableSize);
    }

    private void MeasureGrouped(Size extent)
    {
        if (_childSize.IsEmpty || _childSize.Height <= 0)
            return;

        // get the parent hierarchical scroll info
        if (ItemsOwner is IHierarchicalVirtualizationAndScrollInfo owner)
        {
            Size viewport = owner.Constraints.Viewport.Size;
            (int startIndex, int endIndex) = CalculateGroupItemRange(owner);
            RealizeItems(viewport, extent, startIndex, endIndex);
            CleanupItems(startIndex, endIndex);
        }
    }

    private void CleanupItems(int startIndex, int endIndex)
    {
        IItemContainerGenerator generator = GetItemContainerGenerator();

        // Walks backwards so that removing a child does not shift the indexes still to visit. The
        // generator and the child list are trimmed together, which keeps position i pointing at
        // the same container.
        for (int i = InternalChildren.Count - 1; i >= 0; i--)
        {
            GeneratorPosition generatorPosition = GetGeneratorPositionFromChildIndex(i);
            int itemIndex = generator.IndexFromGeneratorPosition(generatorPosition);
            if (itemIndex < startIndex || itemIndex > endIndex)
            {
                generator.Remove(generatorPosition, 1);
                RemoveInternalChildRange(i, 1);
            }
        }
    }

    private void RealizeItems(Size viewport, Size extent, int startIndex, int endIndex)
    {
        IItemContainerGenerator generator = GetItemContainerGenerator();
        GeneratorPosition startPosition = generator.GeneratorPositionFromIndex(startIndex);
        // With Offset 0 the start item already has a container at child Index. Otherwise its new
        // container goes after that realized item. Example: items 3 and 10 are children 0 and 1,
        // so item 7 gives position (0, 4) and childIndex 1, before item 10's container.
        int childIndex = startPosition.Offset == 0 ? startPosition.Index : startPosition.Index + 1;

        // Passing true lets the generator return containers that already exist. Only new or
        // detached containers are inserted and prepared.
        using (generator.StartAt(startPosition, GeneratorDirection.Forward, true))
            for (int itemIndex = startIndex; itemIndex <= endIndex; ++itemIndex, ++childIndex)
            {
                var child = (UIElement)generator.GenerateNext(out bool newlyRealized);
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

        VerifyScrollData(viewport, extent);
    }

    private (int startIndex, int endIndex) CalculateGroupItemRange(IHierarchicalVirtualizationAndScrollInfo groupItem)
    {
        // The viewport Y is in the group item's coordinates, with its header included. Subtracting
        // the header height gives an offset into the rows. Example: Y 450, header 50, cell height
        // 100, viewport height 300 and 3 columns give rows 4 to 8, and indexes (4-2)*3 = 6 to
        // (8+2)*3 = 30, clamped to the last item.
        double viewPortStart = groupItem.Constraints.Viewport.Location.Y - FindHeaderHeight(groupItem as GroupItem);
        int topRow = Math.Max(0, (int)Math.Floor(viewPortStart / _childSize.Height));
        int bottomRow = topRow + (int)Math.Ceiling(groupItem.Constraints.Viewport.Height / _childSize.Height) + 1;

        int startIndex = CoerceIndex((topRow - RowBuffer) * Columns);
        int endIndex = CoerceIndex((bottomRow + RowBuffer) * Columns);

        return (startIndex, endIndex);
    }

    private int CoerceIndex(int value)
    {
        // Clamps to the range 0 to count-1. A negative start from the buffer becomes 0.
        return Math.Max(0, Math.Min(value, GetItemCount() - 1));
    }

    private Size CalculateExtent(Size availableSize)
    {
        if (!_childSize.IsEmpty)
        {
            // Rows are rounded up, so a partial last row still counts: 7 items in 3 columns give 3
            // rows times the cell height.
            double extentHeight = (int)Math.Ceiling((double)GetItemCount() / Columns) * _childSize.Height;
            return new Size(availableSize.Width, extentHeight);
        }

        return new Size();
    }

    private Size CalculateChildSize(Size availableSize)
    {
        var generator = GetItemContainerGenerator();
        if (GetItemCount() > 0)
        {
            int columns = Columns;
            GeneratorPosition position = generator.GeneratorPositionFromIndex(-1);
            // The first generated container is inserted as child 0 and measured to fix the size
            // every cell shares.
            using (generator.StartAt(position, GeneratorDirection.Forward, true))
            {
                var child = (UIElement)generator.GenerateNext(out bool newlyCreated);
                if (child != null)
                {
                    if (newlyCreated || !InternalChildren.Contains(child))
                    {
                        InsertInternalChild(0, child);
                        generator.PrepareItemContainer(child);
                    }

                    // Example: a width of 900 with 3 columns gives 300-wide cells. The height is
                    // whatever the container wants at that width, measured with unbounded height.
                    double childWidth = GetIsDummyItem(child) ? availableSize.Width : availableSize.Width / columns;
                    child.Measure(new Size(childWidth, double.PositiveInfinity));
                    Size desiredSize = child.DesiredSize;

                    return new Size(childWidth, desiredSize.Height);
                }
            }
        }

        return new Size();
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            var child = InternalChildren[i];
            int itemIndex = GetItemIndexFromChildIndex(i);
            // Example: item 7 with 3 columns lands in row 2, column 1, at (w, 2h). The positions
            // are relative to the group, not offset by any scroll.
            int column = itemIndex % Columns;
            int row = itemIndex / Columns;
            child.Arrange(new Rect(new Point(column * _childSize.Width, row * _childSize.Height), _childSize));
        }

        return base.ArrangeOverride(finalSize);
    }

    private double FindHeaderHeight(GroupItem groupItem)
    {
        // The ContentPresenter that FindVisualChild returns is taken as the group header. With
        // none, there is no header offset.
        var contentPresenter = groupItem.FindVisualChild<ContentPresenter>();
        if (contentPresenter == null)
            return 0d;

        return contentPresenter.DesiredSize.Height;
    }

    private GeneratorPosition GetGeneratorPositionFromChildIndex(int childIndex)
    {
        // Offset 0 names the realized container at that child index itself.
        return new GeneratorPosition(childIndex, 0);
    }
}
