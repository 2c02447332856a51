/*
 * A one-row panel that places children tagged Left from the left edge and children tagged Right
 * from the right edge, and shrinks StatusBarItemContainer children when their total desired width
 * exceeds the available width. MeasureOverride measures every child, computes the overflow, and
 * passes it to the left side's responsive mode and then passes whatever remains to the right
 * side's. Each mode re-measures items with smaller constraints and subtracts the width actually
 * saved. ArrangeOverride lays children out at their resulting desired widths.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class StatusBarPanel : Panel
    {
        /// <summary>
        /// Attached property whose changes re-measure and re-arrange the parent panel; children
        /// without it set count as Left.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(StatusBarPosition), typeof(StatusBarPanel), new FrameworkPropertyMetadata(StatusBarPosition.Left, FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public static readonly DependencyProperty LeftResponsiveModeProperty = DependencyProperty.Register(nameof(LeftResponsiveMode), typeof(ResponsiveMode), typeof(StatusBarPanel), new FrameworkPropertyMetadata(ResponsiveMode.CascadeResize, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty RightResponsiveModeProperty = DependencyProperty.Register(nameof(RightResponsiveMode), typeof(ResponsiveMode), typeof(StatusBarPanel), new FrameworkPropertyMetadata(ResponsiveMode.Remove, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static void SetPosition(UIElement element, StatusBarPosition value)
        {
            element.SetValue(PositionProperty, value);
        }

        public static StatusBarPosition GetPosition(UIElement element)
        {
            return (StatusBarPosition)element.GetValue(PositionProperty);
        }

        public ResponsiveMode LeftResponsiveMode
        {
            get
            {
                return (ResponsiveMode)GetValue(LeftResponsiveModeProperty);
            }
            set
            {
                SetValue(LeftResponsiveModeProperty, value);
            }
        }

        public ResponsiveMode RightResponsiveMode
        {
            get
            {
                return (ResponsiveMode)GetValue(RightResponsiveModeProperty);
            }
            set
            {
                SetValue(RightResponsiveModeProperty, value);
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (IsValidSize(availableSize))
            {
                List<FrameworkElement> children = new List<FrameworkElement>(Children.Cast<FrameworkElement>());
                double maxHeight = 0;
                double desiredWidth = 0;
                // Full width and unlimited height, so this first pass reports natural widths
                // before any shrinking.
                var constraint = new Size(availableSize.Width, double.PositiveInfinity);
                foreach (FrameworkElement child in children)
                {
                    child.Measure(constraint);
                    maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
                    desiredWidth = desiredWidth + child.DesiredSize.Width;
                }
                
                // With 300 available and natural widths summing to 400, diff is 100; zero or
                // negative means everything fits and the modes do nothing.
                double diff = desiredWidth - availableSize.Width;

                // The right side only receives what the left could not absorb, so with the
                // defaults the left items are cascade-resized before any right item is measured to
                // zero.
                UpdatePositionResponsiveness(StatusBarPosition.Left, LeftResponsiveMode, ref diff);
                UpdatePositionResponsiveness(StatusBarPosition.Right, RightResponsiveMode, ref diff);
                
                // The panel always claims the full available width; the height is the tallest
                // natural height, taken before any shrinking.
                return new Size(availableSize.Width, maxHeight);
            }

            // An empty size or infinite width skips the custom layout, and the base measurement
            // does not measure the children.
            return base.MeasureOverride(availableSize);
        }
        
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (IsValidSize(finalSize))
            {
                List<UIElement> children = new List<UIElement>(Children.OfType<UIElement>());
                double x = 0;
                double rightLimit = finalSize.Width;
                
                var leftPositionElements = children.Where(x => GetPosition(x) == StatusBarPosition.Left);
                foreach (var element in leftPositionElements)
                {
                    element.Arrange(new Rect(x, 0, element.DesiredSize.Width, finalSize.Height));
                    x = x + element.DesiredSize.Width;
                }
                
                // Walked from the last Right child, which sits at the right edge. A child fits
                // only if its left edge stays at or beyond where the left group ended: with width
                // 300, the left group ending at 180 and right widths 60 then 90, the first goes to
                // 240–300 and the second would start at 150, so it gets an empty rectangle. The
                // limit still moves left, so every later right child is hidden too.
                var rightPositionElements = children.Where(x => GetPosition(x) == StatusBarPosition.Right).Reverse();
                foreach (var element in rightPositionElements)
                {
                    double diff = rightLimit - element.DesiredSize.Width;

                    element.Arrange(diff >= x
                        ? new Rect(rightLimit - element.DesiredSize.Width, 0, element.DesiredSize.Width, finalSize.Height)
                        : new Rect(0, 0, 0, 0));
                    rightLimit = diff;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        private bool IsValidSize(Size size)
        {
            return !size.IsEmpty && !double.IsInfinity(size.Width);
        }

        private void UpdatePositionResponsiveness(StatusBarPosition position, ResponsiveMode responsiveMode, ref double diff)
        {
            // Nothing to do when the left side already absorbed the whole overflow; an undefined
            // mode value throws.
            if (diff <= 0 || Children.Count <= 0)
                return;
            
            switch (responsiveMode)
            {
                case ResponsiveMode.Remove:
                    ResponsiveRemove(position, ref diff);
                    break;
                case ResponsiveMode.CascadeResize:
                    ResponsiveCascadeResize(position, ref diff);
                    break;
                case ResponsiveMode.UniformResize:
                    ResponsiveUniformResize(position, ref diff);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ResponsiveRemove(StatusBarPosition position, ref double diff)
        {
            var positionItems = GetOrderedItems(position);
            // Measures items against a zero size, innermost first, until the overflow is gone:
            // with diff 50 and items 40 and 30 wide, the first leaves 10 and the second -20, and
            // the loop ends.
            for (var i = 0; i < positionItems.Count && diff > 0; i++)
            {
                var item = positionItems[i];
                double initialSize = item.DesiredSize.Width;
                item.Measure(new Size(0, 0));
                diff = diff - (initialSize - item.DesiredSize.Width);
            }
        }

        private void ResponsiveCascadeResize(StatusBarPosition position, ref double diff)
        {
            var positionItems = GetOrderedItems(position);
            // Each item shrinks as far as needed but not below its minimum, and the next item
            // takes the rest: an item 120 wide with minimum 70 and diff 80 is measured at 70,
            // leaving 30. Items already at zero width are skipped.
            for (var index = 0; index < positionItems.Count && diff > 0; index++)
            {
                var item = positionItems[index];
                var initialSize = item.DesiredSize.Width;
                
                if (initialSize > 0)
                {
                    var newSize = Math.Max(item.CalculateMinWidth(), initialSize - diff);
                    item.Measure(new Size(newSize, double.PositiveInfinity));
                    diff = diff - (initialSize - item.DesiredSize.Width);
                }
            }
        }

        private void ResponsiveUniformResize(StatusBarPosition position, ref double diff)
        {
            ReduceToSmallestItem(position, ref diff);

            if (diff > 0)
            {
                ReduceInUniform(position, ref diff);
            }
        }

        private void ReduceInUniform(StatusBarPosition position, ref double diff)
        {
            // Items with the least room above their minimum come first, so an item that hits its
            // minimum passes its unmet share to the rest: diff 60 over room of 10, 40 and 50 gives
            // shares 20 (clamped to 10), 25 and 25, ending at zero.
            var positionItems = GetItemsAtPosition(position).OrderBy(x => x.DesiredSize.Width - x.CalculateMinWidth()).ToList();
            for (var index = 0; index < positionItems.Count; index++)
            {
                var item = positionItems[index];
                double evenDiff = diff / (positionItems.Count - index);
                var initialSize = item.DesiredSize.Width;
                var newSize = Math.Max(item.CalculateMinWidth(), initialSize - evenDiff);
                item.Measure(new Size(newSize, double.PositiveInfinity));
                
                diff = diff - (initialSize - item.DesiredSize.Width);
            }
        }

        private void ReduceToSmallestItem(StatusBarPosition position, ref double diff)
        {
            // Widest first; each item is cut to the larger of the next width and its own minimum,
            // limited by diff: widths 150, 100 and 60 with minimum 50 and diff 70 cut the first by
            // 50 and the second by 20, then stop.
            var positionItems = GetItemsAtPosition(position).OrderByDescending(x => x.DesiredSize.Width).ToList();
            for (var i = 0; i < positionItems.Count; i++)
            {
                var item = positionItems[i]; // we start from the max item
                // For the last item the index is clamped to itself, so its computed reduction is
                // never positive and this pass does not shrink it.
                var nextItem = positionItems[Math.Min(i + 1, positionItems.Count - 1)]; // we get to the next smallest item
                var itemWidth = item.DesiredSize.Width;
                var itemMinWidth = item.CalculateMinWidth();
                var nextWidth = nextItem.DesiredSize.Width;

                double maxWidthReduction = Math.Min(diff, itemWidth - Math.Max(nextWidth, itemMinWidth));
                var newWidth = itemWidth - maxWidthReduction;
                item.Measure(new Size(newWidth, double.PositiveInfinity));

                diff = diff - (itemWidth - item.DesiredSize.Width);
                
                if (diff <= 0)
                    break;
            }
        }
        
        private List<StatusBarItemContainer> GetOrderedItems(StatusBarPosition position)
        {
            // Both orders start innermost: the last Left child borders the free middle, and the
            // first Right child, arranged last from the right edge, does too.
            return position == StatusBarPosition.Left
                ? GetItemsAtPosition(position).Reverse().ToList()
                : GetItemsAtPosition(position).ToList();
        }

        private IEnumerable<StatusBarItemContainer> GetItemsAtPosition(StatusBarPosition position)
        {
            // Other children keep their first measurement and never shrink.
            return Children.OfType<StatusBarItemContainer>().Where(x => GetPosition(x) == position);
        }
    }
}
