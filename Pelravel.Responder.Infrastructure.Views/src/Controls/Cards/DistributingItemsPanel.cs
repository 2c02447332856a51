/*
 * Stacks CountingCard children vertically at full width and shares the available height among
 * them. It grants display rows one at a time, round-robin, while the total height stays below the
 * available height. It also implements IScrollInfo so a ScrollViewer can scroll it vertically:
 * measure records the viewport and extent, arrange shifts every child up by VerticalOffset, and
 * every offset change invalidates layout. Horizontal scrolling stays at 0 because the extent width
 * equals the viewport width. Elements can trigger a new distribution through the static
 * Redistribute, which finds the nearest ancestor panel of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    public class DistributingItemsPanel: Panel, IScrollInfo
    {
        /// <summary>
        /// The height allowed per display row when measuring a card; CountingCardLayoutPanel uses
        /// the same allowance per row for its Content.
        /// </summary>
        internal const int MaxRowHeight = 1000;
        /// <summary>
        /// The scroll step for one line, also multiplied by the system wheel line count.
        /// </summary>
        private const double LineScrollUnit = 16;

        protected override Size MeasureOverride(Size availableSize)
        {
            // Requires a finite width and height, since the rows are shared out against the
            // available height.
            if (HasValidSize(availableSize))
            {
                var maxRowSize = new Size(availableSize.Width, MaxRowHeight);

                double totalHeight = 0;

                int nextChildIndex = 0;

                var unsettledCards = new List<CountingCard>();

                foreach (CountingCard card in Children.OfType<CountingCard>())
                {
                    // Every card restarts at one row. Measuring at 0 by 0 before the real
                    // constraint makes the second call a changed constraint, so the card is
                    // measured again even if its last constraint was the same.
                    card.DisplayRows = 1;
                    card.Measure(new Size(0, 0));
                    card.Measure(maxRowSize);
                    totalHeight += card.DesiredSize.Height;
                    unsettledCards.Add(card);
                }

                // Example: with 500 available and two cards 100 tall at one row, the total is 200.
                // Card A at two rows becomes 180, giving a total of 280, which is accepted, and
                // the index moves to B. B at two rows becomes 150, giving 330, which is accepted.
                // If A at three rows stays 180, that row is undone and A is settled. Only B
                // continues until it stops growing or would reach 500.
                while (totalHeight < availableSize.Height && nextChildIndex < unsettledCards.Count)
                {
                    CountingCard card = unsettledCards[nextChildIndex];

                    double previousHeight = card.DesiredSize.Height;

                    IncrementRowsAndMeasure(card, availableSize.Width, 1);

                    double currentHeight = card.DesiredSize.Height;

                    double testTotalHeight = totalHeight + (currentHeight - previousHeight);

                    // A row is kept only when it made the card taller and the new total is still
                    // strictly below the available height; a card that did not grow has no more
                    // rows to show.
                    bool isDistributedCardHeightChanging = currentHeight > previousHeight;
                    bool isDistributedHeightUnderbound = testTotalHeight < availableSize.Height;

                    if (isDistributedCardHeightChanging && isDistributedHeightUnderbound)
                    {
                        totalHeight = testTotalHeight;
                        // Advance round-robin, wrapping to the first unsettled card after the last
                        // one.
                        nextChildIndex = nextChildIndex + 1 >= unsettledCards.Count ? 0 : nextChildIndex + 1;
                    }
                    else
                    {
                        // Undo the rejected row and settle the card. After removal the index
                        // already points at the next card, or it wraps to 0 when the removed card
                        // was last.
                        IncrementRowsAndMeasure(card, availableSize.Width, -1);

                        unsettledCards.Remove(card);
                        nextChildIndex = nextChildIndex >= unsettledCards.Count ? 0 : nextChildIndex;
                    }
                }

                // We don't really care about the overall height, since we'll just scroll.
                var size = new Size(availableSize.Width, totalHeight);

                // Accepted rows keep the total below the viewport, so the extent exceeds the
                // viewport only when the one-row heights alone already do.
                VerifyScrollData(availableSize, size);

                return size;
            }

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (HasValidSize(finalSize))
            {
                // Children start at minus the scroll offset, so scrolling moves the whole stack
                // up; the horizontal offset is not applied.
                double verticalOffset = -VerticalOffset;

                foreach (UIElement element in Children)
                {
                    element.Arrange(new Rect(0, verticalOffset, finalSize.Width, element.DesiredSize.Height));
                    verticalOffset += element.DesiredSize.Height;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Changes DisplayRows by rowCount and remeasures with MaxRowHeight per row. A change that
        /// would leave fewer than one row is ignored, leaving the card's rows and measure
        /// unchanged.
        /// </summary>
        private void IncrementRowsAndMeasure(CountingCard card, double availableWidth, int rowCount)
        {
            int proposedDisplayRows = card.DisplayRows + rowCount;

            if (proposedDisplayRows > 0)
            {
                card.DisplayRows = proposedDisplayRows;

                double maxSize = MaxRowHeight * card.DisplayRows;
                card.Measure(new Size(availableWidth, maxSize));
            }
        }

        private bool HasValidSize(Size constraint)
        {
            return !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width) &&
                   !double.IsNaN(constraint.Height) && !double.IsInfinity(constraint.Height);
        }

        public static void Redistribute(UIElement child)
        {
            // If the lookup returns null, nothing is invalidated.
            DistributingItemsPanel parent = UIHelper.FindVisualParent<DistributingItemsPanel>(child, null);

            parent?.Redistribute();
        }

        internal void Redistribute()
        {
            // Invalidating measure reruns MeasureOverride, which resets every card to one row and
            // redistributes from scratch.
            InvalidateMeasure();
        }

        #region Scrolling

        /// <summary>
        /// The setters and VerifyScrollData clamp both offsets to the range from 0 to extent minus
        /// viewport.
        /// </summary>
        private double _verticalOffset;
        private double _horizontalOffset;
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

        public void LineUp() => SetVerticalOffset(VerticalOffset - LineScrollUnit);

        public void LineDown() => SetVerticalOffset(VerticalOffset + LineScrollUnit);

        /// <summary>
        /// All horizontal commands set 0, because the extent width equals the viewport width.
        /// </summary>
        public void LineLeft() => SetHorizontalOffset(0);

        public void LineRight() => SetHorizontalOffset(0);

        public void PageUp() => SetVerticalOffset(VerticalOffset - ViewportHeight);

        public void PageDown() => SetVerticalOffset(VerticalOffset + ViewportHeight);

        public void PageLeft() => SetHorizontalOffset(0);

        public void PageRight() => SetHorizontalOffset(0);

        public void MouseWheelUp()
        {
            // Scrolls by the system wheel line count times LineScrollUnit, so 3 lines move 48. A
            // setting of zero or less falls back to a page.
            if (SystemParameters.WheelScrollLines > 0)
            {
                SetVerticalOffset(VerticalOffset - SystemParameters.WheelScrollLines * LineScrollUnit);
                return;
            }

            PageUp();
        }

        public void MouseWheelDown()
        {
            if (SystemParameters.WheelScrollLines > 0)
            {
                SetVerticalOffset(VerticalOffset + SystemParameters.WheelScrollLines * LineScrollUnit);
                return;
            }

            PageDown();
        }

        public void MouseWheelLeft() => SetHorizontalOffset(0);

        public void MouseWheelRight() => SetHorizontalOffset(0);

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Returns Rect.Empty for an empty rectangle, a null visual, the panel itself, or a
            // visual that is not inside this panel.
            if (rectangle.IsEmpty || visual == null || ReferenceEquals(visual, this) || !IsAncestorOf(visual))
            {
                return Rect.Empty;
            }

            rectangle = visual.TransformToAncestor(this).TransformBounds(rectangle);

            Rect viewRect = new Rect(HorizontalOffset, VerticalOffset, ViewportWidth, ViewportHeight);
            // Arrange has already subtracted the offsets, so adding them back puts the rectangle
            // in extent coordinates, the same space as viewRect.
            rectangle.X += viewRect.X;
            rectangle.Y += viewRect.Y;

            viewRect.X = CalculateNewScrollOffset(viewRect.Left, viewRect.Right, rectangle.Left, rectangle.Right);
            viewRect.Y = CalculateNewScrollOffset(viewRect.Top, viewRect.Bottom, rectangle.Top, rectangle.Bottom);

            SetHorizontalOffset(viewRect.X);
            SetVerticalOffset(viewRect.Y);

            // The result is the part of the rectangle still visible after scrolling, converted
            // back to viewport coordinates.
            rectangle.Intersect(viewRect);
            rectangle.X -= viewRect.X;
            rectangle.Y -= viewRect.Y;

            return rectangle;
        }

        private static double CalculateNewScrollOffset(double topView, double bottomView, double topChild,
            double bottomChild)
        {
            // The first flag means the child starts above the view; the second means it ends below
            // the view. If neither holds, the child is inside the view or spans all of it, and the
            // offset is kept. Example: with the view at 100 to 300 and the child at 350 to 400,
            // the second flag holds and the child fits, so the result is 400 minus 200, which is
            // 200, and the view moves to 200 to 400.
            bool offBottom = topChild < topView && bottomChild < bottomView;
            bool offTop = bottomChild > bottomView && topChild > topView;
            bool tooLarge = (bottomChild - topChild) > (bottomView - topView);

            if (!offBottom && !offTop)
            {
                return topView;
            }

            return (offBottom && !tooLarge) || (offTop && tooLarge) ? topChild : (bottomChild - (bottomView - topView));
        }

        public void SetHorizontalOffset(double offset)
        {
            // When the extent is smaller than the viewport, the upper bound is negative and Max
            // raises the result to 0.
            offset = Math.Max(0.0, Math.Min(offset, ExtentWidth - ViewportWidth));

            // Changes below 0.00001 are ignored, so a tiny difference does not trigger another
            // layout pass.
            if (Math.Abs((offset - _horizontalOffset)) > 0.00001)
            {
                _horizontalOffset = offset;
                Invalidate();
            }
        }

        public void SetVerticalOffset(double offset)
        {
            offset = Math.Max(0.0, Math.Min(offset, ExtentHeight - ViewportHeight));

            if (Math.Abs((offset - _verticalOffset)) > 0.00001)
            {
                _verticalOffset = offset;
                Invalidate();
            }
        }

        protected void VerifyScrollData(Size viewport, Size extent)
        {
            // An infinite viewport side is replaced with the extent, which leaves that axis no
            // range to scroll.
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

            // Offsets are clamped again because the extent may have shrunk since they were set.
            _horizontalOffset = Math.Max(0.0, Math.Min(_horizontalOffset, ExtentWidth - ViewportWidth));
            _verticalOffset = Math.Max(0.0, Math.Min(_verticalOffset, ExtentHeight - ViewportHeight));

            ScrollOwner?.InvalidateScrollInfo();
        }

        private void Invalidate()
        {
            // Measure is invalidated as well as arrange, so every scroll step reruns the
            // distribution in MeasureOverride before the children are placed again.
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        #endregion
    }
}
