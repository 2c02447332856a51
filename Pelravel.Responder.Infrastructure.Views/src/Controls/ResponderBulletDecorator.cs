/*
 * Lays out a bullet and a content element side by side, with the bullet on the left or the right
 * and centred vertically against the first text line. The panel keeps its two children in its own
 * visual collection instead of Children. Setting Bullet or Content rebuilds that collection with
 * the bullet first, and GetVisualChild relies on this order. Measure gives the content whatever
 * width the bullet leaves free. Arrange moves the shorter of the two down, using the desired line
 * height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    [ContentProperty("Content")]
    public class ResponderBulletDecorator : Panel
    {
        public static readonly DependencyProperty BulletPositionProperty = DependencyProperty.Register("BulletPosition", typeof(BulletPosition), typeof(ResponderBulletDecorator), new FrameworkPropertyMetadata(BulletPosition.Left, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// It has no layout flags, so toggling it alone does not re-arrange the panel.
        /// </summary>
        public static readonly DependencyProperty UseDesiredLineHeightProperty = DependencyProperty.Register("UseDesiredLineHeight", typeof(bool), typeof(ResponderBulletDecorator), new PropertyMetadata(true));

        /// <summary>
        /// Holds Bullet and then Content, and its count is VisualChildrenCount.
        /// </summary>
        private readonly VisualCollection _visualCollection;

        private UIElement _bullet;

        private UIElement _content;

        public BulletPosition BulletPosition
        {
            get => (BulletPosition)GetValue(BulletPositionProperty);
            set => SetValue(BulletPositionProperty, value);
        }

        public bool UseDesiredLineHeight
        {
            get => (bool)GetValue(UseDesiredLineHeightProperty);
            set => SetValue(UseDesiredLineHeightProperty, value);
        }

        /// <summary>
        /// Setting the same element again is ignored. Any other value, null included, rebuilds the
        /// visual collection.
        /// </summary>
        public UIElement Bullet
        {
            get => _bullet;
            set
            {
                if (Equals(_bullet, value))
                    return;
                _bullet = value;
                OnChildrenChanged();
            }
        }

        public UIElement Content
        {
            get => _content;
            set
            {
                if (Equals(_content, value))
                    return;
                _content = value;
                OnChildrenChanged();
            }
        }

        protected override int VisualChildrenCount => _visualCollection.Count;

        public ResponderBulletDecorator() => _visualCollection = new VisualCollection(this);

        protected override Size MeasureOverride(Size availableSize)
        {
            // An empty size falls back to the base measure, and neither child is measured here.
            // An unbounded width is measured normally and yields the children's combined width.
            if (availableSize.IsEmpty)
                return base.MeasureOverride(availableSize);
            Size size = new Size(0.0, 0.0);
            Size contentSize = new Size(0.0, 0.0);
            if (Bullet != null)
            {
                // The bullet is measured without limits, so it takes its natural size.
                Bullet.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                size = Bullet.DesiredSize;
            }
            if (Content != null)
            {
                // Example: 300 available and a bullet 16 wide gives the content 284 of width and
                // unbounded height. The width is clamped at zero when the bullet is wider than the
                // space.
                Content.Measure(new Size(Math.Max(0.0, availableSize.Width - size.Width), double.PositiveInfinity));
                contentSize = Content.DesiredSize;
            }
            // The width is the sum of both, capped at the available width, and the height is that
            // of the taller child.
            return new Size(Math.Min(availableSize.Width, size.Width + contentSize.Width), Math.Max(size.Height, contentSize.Height));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Size desiredSize = Bullet?.DesiredSize ?? new Size(0.0, 0.0);
            // Null when UseDesiredLineHeight is off or no line height is found, and both children
            // then sit at the top.
            double? lineHeight = !UseDesiredLineHeight ? new double?() : TextBlockExtensions.GetDesiredLineHeight(this);
            if (Bullet != null)
            {
                // A right-hand bullet sits at the panel's right edge, and the content then starts
                // at zero.
                double x = BulletPosition == BulletPosition.Left ? 0.0 : finalSize.Width - Bullet.DesiredSize.Width;
                // Centres the bullet on the first line: a line height of 20 and a bullet 12 high
                // give (20 − 12) / 2 = 4. A bullet taller than the line gets 0.
                double y = lineHeight.HasValue ? Math.Max(lineHeight.Value - desiredSize.Height, 0.0) / 2.0 : 0.0;
                Bullet.Arrange(new Rect(x, y, Bullet.DesiredSize.Width, Bullet.DesiredSize.Height));
            }
            if (Content != null)
            {
                double x = BulletPosition == BulletPosition.Left ? desiredSize.Width : 0.0;
                // Applies the reverse offset to the content: a bullet 24 high and a line height of
                // 20 put the content at y = 2. Otherwise the content stays at 0.
                double y = lineHeight.HasValue ? Math.Max(desiredSize.Height - lineHeight.Value, 0.0) / 2.0 : 0.0;
                Content.Arrange(new Rect(x, y, Content.DesiredSize.Width, Content.DesiredSize.Height));
            }
            return base.ArrangeOverride(finalSize);
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > VisualChildrenCount - 1)
                throw new ArgumentOutOfRangeException("index");
            // Index 0 is the bullet when there is one, and any other valid index is the content,
            // matching the order built in OnChildrenChanged.
            return index != 0 || Bullet == null ? Content : Bullet;
        }

        private void OnChildrenChanged()
        {
            // Clearing and re-adding keeps the bullet-first order and detaches an element that was
            // replaced.
            _visualCollection.Clear();
            if (Bullet != null)
                _visualCollection.Add(Bullet);
            if (Content != null)
                _visualCollection.Add(Content);
            InvalidateMeasure();
            InvalidateArrange();
            InvalidateVisual();
        }

        /// <summary>
        /// Valid means not empty with a finite width. An infinite height is accepted because both
        /// children are measured with unbounded height anyway.
        /// </summary>
        private static bool IsValidSize(Size size)
        {
            if (!size.IsEmpty)
                return !double.IsInfinity(size.Width);
            return false;
        }
    }
}
