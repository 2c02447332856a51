/*
 * Flows its children left to right in rows and wraps when the next child would pass the available
 * width. It shows at most the smaller of the card's DisplayRows and MaxRows. Children beyond that
 * limit are measured at zero size and counted in HiddenItemCount, which CountingCardLayoutPanel
 * reads to size its counter. ArrangeOverride repeats the measure's row-breaking test on the
 * children's desired sizes, so rows match the measured ones for the same width and collapsed
 * children are placed at zero size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    public class CountingCardWrapPanel : Panel
    {
        public int HiddenItemCount
        {
            get => (int)GetValue(HiddenItemCountProperty);
            set => SetValue(HiddenItemCountProperty, value);
        }

        public double MinElementWidth
        {
            get => (double)GetValue(MinElementWidthProperty);
            set => SetValue(MinElementWidthProperty, value);
        }

        public double ElementSpacing
        {
            get => (double)GetValue(ElementSpacingProperty);
            set => SetValue(ElementSpacingProperty, value);
        }

        public double RowSpacing
        {
            get => (double)GetValue(RowSpacingProperty);
            set => SetValue(RowSpacingProperty, value);
        }

        /// <summary>
        /// Changing the count invalidates the parent's measure and arrange, so the parent can
        /// resize its counter for the new number.
        /// </summary>
        public static readonly DependencyProperty HiddenItemCountProperty =
            DependencyProperty.Register("HiddenItemCount", typeof(int), typeof(CountingCardWrapPanel),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

        /// <summary>
        /// A child that would wrap is narrowed to fit the rest of its row only when at least this
        /// width remains (default 120).
        /// </summary>
        public static readonly DependencyProperty MinElementWidthProperty =
            DependencyProperty.Register("MinElementWidth", typeof(double), typeof(CountingCardWrapPanel), new FrameworkPropertyMetadata(120.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Added after every child, including the last one in a row, when summing a row's width.
        /// </summary>
        public static readonly DependencyProperty ElementSpacingProperty =
            DependencyProperty.Register("ElementSpacing", typeof(double), typeof(CountingCardWrapPanel), new FrameworkPropertyMetadata(18.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Added between rows only when the child that starts the new row has a nonzero height.
        /// </summary>
        public static readonly DependencyProperty RowSpacingProperty =
            DependencyProperty.Register("RowSpacing", typeof(double), typeof(CountingCardWrapPanel), new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Only a finite width is required; the height comes from stacking the children's own
        /// heights.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (HasValidSize(availableSize))
            {
                Size size = Measure(availableSize, out int overflowCount);

                HiddenItemCount = overflowCount;

                return size;
            }

            return base.MeasureOverride(availableSize);
        }

        private Size Measure(Size availableSize, out int overflowCount)
        {
            int currentRow = 1;
            double currentRowWidth = 0;
            double totalHeight = 0;
            double currentMaxHeight = 0;

            CardInfo info = CountingCard.GetCardInfo(this);

            var constraint = new Size(availableSize.Width, double.PositiveInfinity);

            var collapsedSize = new Size(0, 0);

            // Zero out the overflow count so we can recalculate it on Measure.
            overflowCount = 0;

            // Because currentRow only grows, once the limit is passed every later child is
            // collapsed, so the hidden items are always the last ones in Children.
            foreach (UIElement child in Children)
            {
                // Need to measure or the DesiredSize is set to 0.
                if (currentRow > info.DisplayRows || currentRow > info.MaxRows)
                {
                    child.Measure(collapsedSize);

                    overflowCount++;
                }
                else
                {
                    child.Measure(constraint);

                    double workingWidth = availableSize.Width - currentRowWidth;

                    bool useMinWidth = workingWidth >= MinElementWidth;

                    // Example: with width 300, a first child 150 wide leaves a row width of 168
                    // (150 plus the default 18 spacing). A second child 150 wide would reach 318,
                    // so it is remeasured at the 132 left. If it shrinks to 132 or less, it stays
                    // on row 1.
                    if (currentRowWidth > 0 && (currentRowWidth + child.DesiredSize.Width) > availableSize.Width && useMinWidth)
                    {
                        child.Measure(new Size(workingWidth, double.PositiveInfinity));
                    }

                    if (currentRowWidth > 0)
                    {
                        if (currentRowWidth + child.DesiredSize.Width > availableSize.Width)
                        {
                            currentRow++;

                            // Collapse this item if we exceed the maximum number of rows.
                            if (currentRow > info.DisplayRows || currentRow > info.MaxRows)
                            {
                                child.Measure(collapsedSize);

                                overflowCount++;
                            }

                            currentRowWidth = 0;
                            // The previous row closes at its tallest height. The spacing is
                            // skipped when the new row's first child was just collapsed, since its
                            // height is now zero.
                            totalHeight += currentMaxHeight + (child.DesiredSize.Height > 0 ? RowSpacing : 0);
                            currentMaxHeight = 0;
                        }
                    }

                    currentRowWidth += child.DesiredSize.Width + ElementSpacing;

                    currentMaxHeight = Math.Max(currentMaxHeight, child.DesiredSize.Height);
                }
            }

            // The last row is never closed inside the loop, so its height is added here; this adds
            // zero when that row's child was collapsed.
            totalHeight += currentMaxHeight;

            HiddenItemCount = overflowCount;

            return new Size(availableSize.Width, totalHeight);
        }

        /// <summary>
        /// Uses the same wrap test as Measure but with no row limit, relying on collapsed children
        /// already having zero desired size.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (HasValidSize(finalSize))
            {
                double totalHeight = 0;
                double currentRowWidth = 0;
                double currentMaxHeight = 0;

                foreach (UIElement child in Children)
                {
                    if (currentRowWidth > 0)
                    {
                        if (currentRowWidth + child.DesiredSize.Width > finalSize.Width)
                        {
                            totalHeight += currentMaxHeight + (child.DesiredSize.Height > 0 ? RowSpacing : 0);
                            currentMaxHeight = 0;

                            currentRowWidth = 0;
                        }
                    }

                    // Rows are top-aligned: each child gets its own desired height, not the height
                    // of the row's tallest child.
                    child.Arrange(new Rect(currentRowWidth, totalHeight, child.DesiredSize.Width, child.DesiredSize.Height));

                    currentRowWidth += child.DesiredSize.Width + ElementSpacing;

                    currentMaxHeight = Math.Max(currentMaxHeight, child.DesiredSize.Height);
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        private bool HasValidSize(Size constraint)
        {
            return !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width);
        }
    }
}
