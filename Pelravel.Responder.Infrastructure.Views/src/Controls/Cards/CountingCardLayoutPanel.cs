/*
 * Lays out a card row from four optional slots, Header, NoItemContent, Content and Counter, placed
 * left to right, with Counter taking whatever width remains. The slots are held in a private
 * VisualCollection that OnChildChanged rebuilds whenever any slot property changes, so they become
 * this panel's visual children instead of Panel.Children. Measuring handles Header first, then
 * NoItemContent and Counter in the width Header leaves, then Content in the width left by Header
 * and Counter. Counter and Content are then measured again, in turn, until the counter showing
 * Content's hidden-item count stops changing width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Converters;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Cards
{
    /// <summary>
    /// A direct XAML child of this panel is assigned to Content, so it must be a
    /// CountingCardWrapPanel.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class CountingCardLayoutPanel : Panel
    {
        public UIElement Header
        {
            get => (UIElement)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public UIElement NoItemContent
        {
            get => (UIElement)GetValue(NoItemContentProperty);
            set => SetValue(NoItemContentProperty, value);
        }

        public CountingCardWrapPanel Content
        {
            get => (CountingCardWrapPanel)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public CountingCardCounter Counter
        {
            get => (CountingCardCounter)GetValue(CounterProperty);
            set => SetValue(CounterProperty, value);
        }

        /// <summary>
        /// Reports the slot elements instead of Panel.Children, so only the up to four elements
        /// added in OnChildChanged are rendered as children.
        /// </summary>
        protected override int VisualChildrenCount => _visualCollection.Count;

        private readonly VisualCollection _visualCollection;

        public CountingCardLayoutPanel() 
        {
            _visualCollection = new VisualCollection(this);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Custom layout runs only with a finite width and with both Content and Counter set;
            // otherwise the base result is returned.
            if (HasValidSize(availableSize) && Content != null && Counter != null)
            {
                CardInfo info = CountingCard.GetCardInfo(this);

                Header?.Measure(new Size(availableSize.Width, double.PositiveInfinity));

                MeasureNoItemContent(availableSize.Width);

                // The first pass assumes nothing overflows, so the counter is sized for a count of
                // zero.
                MeasureCounter(availableSize.Width, 0, info.IsUpdating);

                MeasureContent(availableSize.Width, info.DisplayRows);

                // In the event that the content is to overflow, we need to calculate the counter width for the number
                // of overflow items and keep iterating until the overflow count has been determined.
                bool isIterating = Content.HiddenItemCount > 0;
                // Example: with 400 available, a Header 100 wide and a counter 40 wide, Content
                // gets 260 and may hide 3 items. Showing 3 might widen the counter to 55, which
                // leaves Content 245, and that may hide 4. This repeats until the counter's width
                // moves by less than 1 between passes.
                while (isIterating)
                {
                    double oldCounterWidth = Counter.DesiredSize.Width;

                    MeasureCounter(availableSize.Width, Content.HiddenItemCount, info.IsUpdating);

                    MeasureContent(availableSize.Width, info.DisplayRows);

                    var counterDelta = Math.Abs(oldCounterWidth - Counter.DesiredSize.Width);
                    isIterating = counterDelta >= 1;
                }

                // Content and Counter are non-null here, so Max always gets at least two heights,
                // and the width is always the full available width.
                double height = MaxElementHeight(Header, Content, NoItemContent, Counter);

                return new Size(availableSize.Width, height);
            }

            return base.MeasureOverride(availableSize);
        }

        private void MeasureNoItemContent(double availableWidth)
        {
            // NoItemContent shares the row only with Header, so it gets whatever width Header
            // leaves, clamped at zero.
            var verboseContentSize = Header != null
                ? new Size(Math.Max(0, availableWidth - Header.DesiredSize.Width), double.PositiveInfinity)
                : new Size(availableWidth, double.PositiveInfinity);

            NoItemContent?.Measure(verboseContentSize);
        }

        private void MeasureContent(double availableWidth, double displayRows)
        {
            double totalFlankingWidth = (Header != null ? Header.DesiredSize.Width : 0) +
                                        (Counter != null ? Counter.DesiredSize.Width : 0);

            // Clamped because Size rejects a negative width, which would occur when Header and
            // Counter together are wider than the panel.
            double contentWidth = Math.Max(0, availableWidth - totalFlankingWidth);

            // The wrap panel is already estimating the right vertical size. We should tell it to have enough
            // height so it can figure things out.
            double contentHeight = DistributingItemsPanel.MaxRowHeight * displayRows;

            Content.Measure(new Size(contentWidth, contentHeight));
        }

        /// <summary>
        /// Counter is sized before Content in every pass, so it may claim all the width after
        /// Header, and Content then gets only the remainder.
        /// </summary>
        private void MeasureCounter(double availableWidth, int overflowCount, bool isUpdating)
        {
            double totalFlankingWidth = (Header != null) ? Header.DesiredSize.Width : 0;

            double counterWidth = Math.Max(0, availableWidth - totalFlankingWidth);

            // The overflow count is set as text before measuring, so the counter's desired width
            // matches the text it will show.
            Counter.DisplayCount = CountDisplayConverter.ToOverflowDisplayString(overflowCount);
            Counter.IsUpdating = isUpdating;
            Counter.Measure(new Size(counterWidth, double.PositiveInfinity));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Each present slot is placed at a running x offset. Header, NoItemContent and Counter
            // fill the full height, while Content keeps its desired size and is top-aligned.
            double offset = 0;

            if (Header != null)
            {
                Header.Arrange(new Rect(0, 0, Header.DesiredSize.Width, finalSize.Height));
                offset += Header.DesiredSize.Width;
            }

            if (NoItemContent != null)
            {
                NoItemContent.Arrange(new Rect(offset, 0, NoItemContent.DesiredSize.Width, finalSize.Height));
                offset += NoItemContent.DesiredSize.Width;
            }

            if (Content != null)
            {
                Content.Arrange(new Rect(offset, 0, Content.DesiredSize.Width, Content.DesiredSize.Height));
                offset += Content.DesiredSize.Width;
            }

            if (Counter != null)
            {
                // Counter stretches over the remaining width, so it starts right after Content
                // however narrow Content became.
                Counter.Arrange(new Rect(offset, 0, finalSize.Width - offset, finalSize.Height));
            }

            return base.ArrangeOverride(finalSize);
        }

        private static double MaxElementHeight(params UIElement[] elements)
        {
            return elements.Where(x => x != null).Select(element => element.DesiredSize.Height).Max();
        }

        private bool HasValidSize(Size constraint)
        {
            // Only the width is checked; children are measured with an infinite or computed
            // height, so an infinite height constraint is allowed.
            return !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width);
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualCollection[index];
        }

        /// <summary>
        /// Clears the hidden-item count and the counter text. Setting HiddenItemCount also
        /// invalidates the parent's measure through that property's AffectsParentMeasure option.
        /// </summary>
        internal void ResetCounts()
        {
            if (Content != null)
            {
                Content.HiddenItemCount = 0;
            }

            if (Counter != null)
            {
                Counter.DisplayCount = string.Empty;
            }
        }

        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CountingCardLayoutPanel obj)
            {
                obj.OnChildChanged();
            }
        }

        private void OnChildChanged()
        {
            // Clearing first detaches every old element, so a replaced slot value is dropped and
            // the kept elements can be added again without already having a parent.
            _visualCollection.Clear();
            if (Header != null) _visualCollection.Add(Header);
            if (NoItemContent != null) _visualCollection.Add(NoItemContent);
            if (Content != null) _visualCollection.Add(Content);
            if (Counter != null) _visualCollection.Add(Counter);
            InvalidateVisual();
        }

        /// <summary>
        /// All four slot properties share OnChildChanged, so setting any one of them rebuilds the
        /// whole visual collection.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(UIElement), typeof(CountingCardLayoutPanel),
            new FrameworkPropertyMetadata(null, OnChildChanged));

        public static readonly DependencyProperty NoItemContentProperty =
            DependencyProperty.Register("NoItemContent", typeof(UIElement), typeof(CountingCardLayoutPanel),
                new PropertyMetadata(null, OnChildChanged));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(CountingCardWrapPanel), typeof(CountingCardLayoutPanel),
                new FrameworkPropertyMetadata(null, OnChildChanged));

        public static readonly DependencyProperty CounterProperty =
            DependencyProperty.Register("Counter", typeof(CountingCardCounter), typeof(CountingCardLayoutPanel),
                new PropertyMetadata(null, OnChildChanged));
    }
}
