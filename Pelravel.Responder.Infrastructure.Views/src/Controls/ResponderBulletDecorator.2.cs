/*
 * Places a bullet element beside a content element, on the left or right edge, and moves the
 * shorter of the two down so the bullet lines up with the first line of text. Both children live
 * in a private visual collection rather than the panel's Children. Each Bullet or Content change
 * rebuilds that collection with the bullet first and asks for a new layout. Measure lets the
 * bullet take its natural size and gives the content the width that remains, and arrange then
 * places both at their desired sizes.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

[ContentProperty(nameof(Content))]
public class ResponderBulletDecorator : Panel
{
    public static readonly DependencyProperty BulletPositionProperty =
        DependencyProperty.Register(nameof(BulletPosition), typeof(BulletPosition), typeof(ResponderBulletDecorator),
            new FrameworkPropertyMetadata(BulletPosition.Left, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty UseDesiredLineHeightProperty =
        DependencyProperty.Register(nameof(UseDesiredLineHeight), typeof(bool), typeof(ResponderBulletDecorator),
            new PropertyMetadata(true));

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
    /// Holds the bullet and then the content, skipping whichever is null. VisualChildrenCount and
    /// GetVisualChild both depend on this order.
    /// </summary>
    private readonly VisualCollection _visualCollection;
    private UIElement _bullet;
    private UIElement _content;

    public UIElement Bullet
    {
        get => _bullet;
        set
        {
            // Setting an equal value skips the rebuild. Null counts as a change and empties that
            // slot.
            if (!Equals(_bullet, value))
            {
                _bullet = value;
                OnChildrenChanged();
            }
        }
    }

    public UIElement Content
    {
        get => _content;
        set
        {
            if (!Equals(_content, value))
            {
                _content = value;
                OnChildrenChanged();
            }
        }
    }

    protected override int VisualChildrenCount => _visualCollection.Count;

    public ResponderBulletDecorator()
    {
        _visualCollection = new VisualCollection(this);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // An empty size goes to the base measure, and neither child is measured.
        if (!availableSize.IsEmpty)
        {
            Size bulletSize = new Size(0, 0);
            Size contentSize = new Size(0, 0);

            if (Bullet != null)
            {
                // Unbounded space lets the bullet report its natural size, which then limits the
                // content's width.
                Bullet.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                bulletSize = Bullet.DesiredSize;
            }

            if (Content != null)
            {
                // Example: 200 available and a bullet 10 wide leave 190 for the content. A bullet
                // wider than the space leaves 0, not a negative width.
                Content.Measure(new Size(Math.Max(0, availableSize.Width - bulletSize.Width), double.PositiveInfinity));
                contentSize = Content.DesiredSize;
            }

            // The width is both widths added but no more than the available width. The height
            // follows the taller child, so a bullet 12 high and content 40 high give 40.
            return new Size(Math.Min(availableSize.Width, bulletSize.Width + contentSize.Width), Math.Max(bulletSize.Height, contentSize.Height));
        }
        else
        {
            return base.MeasureOverride(availableSize);
        }
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        Size bulletSize = Bullet?.DesiredSize ?? new Size(0, 0);
        var content = Content;
        var contentSize = content?.DesiredSize ?? new Size(0, 0);
        // Null when the property is off, and both children then sit at y = 0.
        var desiredLineHeight = UseDesiredLineHeight ? this.GetDesiredLineHeight() : null;

        if (Bullet != null)
        {
            // On the right, the bullet's left edge is the final width minus its own width, so 300
            // − 16 = 284.
            double x = BulletPosition == BulletPosition.Left
                ? 0
                : finalSize.Width - Bullet.DesiredSize.Width;
            // A line height of 18 and a bullet 10 high move the bullet down (18 − 10) / 2 = 4. A
            // bullet at least as tall as the line stays at 0.
            double y = desiredLineHeight.HasValue
                ? Math.Max(desiredLineHeight.Value - bulletSize.Height, 0) / 2
                : 0;

            Bullet.Arrange(new Rect(x, y, Bullet.DesiredSize.Width, Bullet.DesiredSize.Height));
        }

        if (Content != null)
        {
            // The content starts after the bullet's width only when the bullet is on the left. The
            // width is 0 when there is no bullet.
            double x = BulletPosition == BulletPosition.Left ? bulletSize.Width : 0;
            // The reverse offset: a bullet 26 high against a line height of 18 moves the content
            // down 4, and a shorter bullet leaves it at 0.
            double y = desiredLineHeight.HasValue
                ? Math.Max(bulletSize.Height - desiredLineHeight.Value, 0) / 2
                : 0;

            // Each child is arranged at its desired size and is not stretched to finalSize.
            Content.Arrange(new Rect(x, y, Content.DesiredSize.Width, Content.DesiredSize.Height));
        }

        return base.ArrangeOverride(finalSize);
    }

    private static bool IsValidSize(Size size)
    {
        return !size.IsEmpty && !double.IsInfinity(size.Width);
    }

    protected override Visual GetVisualChild(int index)
    {
        if (index < 0 || index > VisualChildrenCount - 1)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        // Follows the order built in OnChildrenChanged: index 0 is the bullet when there is one,
        // and otherwise the content fills the only valid index.
        if (index == 0 && _bullet != null)
        {
            return _bullet;
        }

        return Content;
    }

    private void OnChildrenChanged()
    {
        // Clearing first removes a replaced element from this panel before the current children
        // are added back, bullet first.
        _visualCollection.Clear();

        if (Bullet != null)
        {
            _visualCollection.Add(Bullet);
        }

        if (Content != null)
        {
            _visualCollection.Add(Content);
        }

        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }
}
