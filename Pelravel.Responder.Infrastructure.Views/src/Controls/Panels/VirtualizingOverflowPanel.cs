/*
 * Provides the shared base for the item panels: container bookkeeping plus a badge drawn over the
 * panel that shows how many items did not fit. The panel creates one adorner and keeps it for its
 * lifetime. Derived panels pass a rectangle and a count to UpdateOverlayVisual, which insets the
 * rectangle by OverflowMargin. The adorner adds itself to the adorner layer while the count is
 * positive and removes itself at zero. It paints a filled rectangle with centered text in the
 * panel's font and brushes. Every item change resets cached values and hides the badge, and any
 * change other than Add also drops all containers.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

public abstract class VirtualizingOverflowPanel : VirtualizingPanel
{
    /// <summary>
    /// Text brush of the badge. Changing it only re-renders, since badge styling never affects
    /// layout.
    /// </summary>
    public static readonly DependencyProperty OverflowForegroundProperty =
        DependencyProperty.Register(nameof(OverflowForeground), typeof(Brush), typeof(VirtualizingOverflowPanel),
            new FrameworkPropertyMetadata(Brushes.White,
                FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty OverflowBackgroundProperty =
        DependencyProperty.Register(nameof(OverflowBackground), typeof(Brush), typeof(VirtualizingOverflowPanel),
            new FrameworkPropertyMetadata(Brushes.CornflowerBlue,
                FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Inset applied inside the rectangle a derived panel passes for the badge.
    /// </summary>
    public static readonly DependencyProperty OverflowMarginProperty =
        DependencyProperty.Register(nameof(OverflowMargin), typeof(Thickness), typeof(VirtualizingOverflowPanel),
            new FrameworkPropertyMetadata(new Thickness(),
                FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// The font properties are shared with TextElement and inherit, so a font set on an ancestor
    /// also styles the badge text. The weight defaults to bold.
    /// </summary>
    public static readonly DependencyProperty FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(
        typeof(VirtualizingOverflowPanel),
        new FrameworkPropertyMetadata(SystemFonts.MessageFontFamily,
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty FontStyleProperty = TextElement.FontStyleProperty.AddOwner(
        typeof(VirtualizingOverflowPanel),
        new FrameworkPropertyMetadata(FontStyles.Normal,
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty FontWeightProperty = TextElement.FontWeightProperty.AddOwner(
        typeof(VirtualizingOverflowPanel),
        new FrameworkPropertyMetadata(FontWeights.Bold,
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty FontStretchProperty = TextElement.FontStretchProperty.AddOwner(
        typeof(VirtualizingOverflowPanel),
        new FrameworkPropertyMetadata(FontStretches.Normal,
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(
        typeof(VirtualizingOverflowPanel),
        new FrameworkPropertyMetadata(SystemFonts.MessageFontSize,
            FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Created once in the constructor, so every panel owns exactly one badge adorner.
    /// </summary>
    private readonly ImageLayoutOverflowAdorner _overlayVisual;

    protected VirtualizingOverflowPanel()
    {
        _overlayVisual = new ImageLayoutOverflowAdorner(this);
    }

    public Brush OverflowForeground
    {
        get => (Brush)GetValue(OverflowForegroundProperty);
        set => SetValue(OverflowForegroundProperty, value);
    }

    public Brush OverflowBackground
    {
        get => (Brush)GetValue(OverflowBackgroundProperty);
        set => SetValue(OverflowBackgroundProperty, value);
    }

    public Thickness OverflowMargin
    {
        get => (Thickness)GetValue(OverflowMarginProperty);
        set => SetValue(OverflowMarginProperty, value);
    }

    public FontFamily FontFamily
    {
        get => (FontFamily)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    public FontStyle FontStyle
    {
        get => (FontStyle)GetValue(FontStyleProperty);
        set => SetValue(FontStyleProperty, value);
    }

    public FontWeight FontWeight
    {
        get => (FontWeight)GetValue(FontWeightProperty);
        set => SetValue(FontWeightProperty, value);
    }

    public FontStretch FontStretch
    {
        get => (FontStretch)GetValue(FontStretchProperty);
        set => SetValue(FontStretchProperty, value);
    }

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // The badge is a separate visual, so it has to be re-rendered on its own.
        if (e.Property == OverflowForegroundProperty || e.Property == OverflowBackgroundProperty ||
            e.Property == FontFamilyProperty || e.Property == FontStyleProperty ||
            e.Property == FontWeightProperty || e.Property == FontStretchProperty ||
            e.Property == FontSizeProperty)
        {
            _overlayVisual?.InvalidateVisual();
        }
    }

    /// <summary>
    /// Shrinks the rectangle by the margin and clamps the size at zero. Example: (100, 50, 80, 40)
    /// with a margin of 4 on each side gives (104, 54, 72, 32). A count of zero hides the badge
    /// whatever the rectangle is.
    /// </summary>
    protected void UpdateOverlayVisual(Size finalSize, Rect overlayPosition, int overflowCount)
    {
        Thickness margin = OverflowMargin;
        double adjustedX = overlayPosition.X + margin.Left;
        double adjustedY = overlayPosition.Y + margin.Top;
        double finalWidth = Math.Max(0, overlayPosition.Width - margin.Left - margin.Right);
        double finalHeight = Math.Max(0, overlayPosition.Height - margin.Top - margin.Bottom);

        overlayPosition = new Rect(adjustedX, adjustedY, finalWidth, finalHeight);
        _overlayVisual.Update(overflowCount, overlayPosition);
    }

    protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
    {
        base.OnItemsChanged(sender, args);
        // Remove, Replace, Move and Reset leave existing containers mapped to stale positions, so
        // all of them are dropped and regenerated on the next measure. Add keeps them.
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Replace:
            case NotifyCollectionChangedAction.Move:
            case NotifyCollectionChangedAction.Reset:
                RemoveAllContainers();
                break;
        }

        // Runs for every change, Add included, so cached layout and the badge are cleared before
        // the full invalidation.
        ResetCachedValues();
        Invalidate();
    }

    private void RemoveAllContainers()
    {
        // Clears the generator before the children so that both stay empty together.
        GetItemContainerGenerator().RemoveAll();
        RemoveInternalChildRange(0, InternalChildren.Count);
    }


    protected IItemContainerGenerator GetItemContainerGenerator()
    {
        // Reading InternalChildren first connects the panel to its owner's generator.
        // ItemContainerGenerator can be null before that.
        _ = InternalChildren;
        return ItemContainerGenerator;
    }

    protected int GetItemIndexFromChildIndex(int childIndex)
    {
        // Offset 0 refers to the realized container at that child index.
        var position = new GeneratorPosition(childIndex, 0);
        return GetItemContainerGenerator().IndexFromGeneratorPosition(position);
    }

    /// <summary>
    /// Reads the item count through the concrete ItemContainerGenerator and returns 0 when the
    /// generator is not that type.
    /// </summary>
    protected int GetItemCount() => (GetItemContainerGenerator() as ItemContainerGenerator)?.Items.Count ?? 0;

    protected void Invalidate()
    {
        InvalidateMeasure();
        InvalidateArrange();
        InvalidateVisual();
    }

    /// <summary>
    /// The base version only hides the badge. Overrides can clear their own cached layout too.
    /// </summary>
    protected virtual void ResetCachedValues()
    {
        UpdateOverlayVisual(RenderSize, Rect.Empty, 0);
    }
}

/// <summary>
/// Draws the overflow count as a filled rectangle with centered text on the panel's adorner layer.
/// It reads brushes and font from the panel on every render.
/// </summary>
public class ImageLayoutOverflowAdorner : Adorner
{
    private readonly VirtualizingOverflowPanel _panel;
    private bool _isShown;
    private int _overflowCount;
    private Rect _position;
    private AdornerLayer _layer;

    public ImageLayoutOverflowAdorner(VirtualizingOverflowPanel adornedElement)
        : base(adornedElement)
    {
        _panel = adornedElement;
        // Clicks go through the badge to the items underneath.
        IsHitTestVisible = false;
    }

    public void Update(int overflowCount, Rect position)
    {
        // Repeated calls with the same count and rectangle do nothing, so derived panels can call
        // it on every layout pass.
        if (!Equals(_overflowCount, overflowCount) || !Equals(_position, position))
        {
            _overflowCount = overflowCount;
            _position = position;
            if (_overflowCount > 0)
            {
                Show();
            }
            else
            {
                Hide();
            }

            InvalidateVisual();
        }
    }

    private void Show()
    {
        if (_isShown)
            return;

        // The layer is looked up at show time, and Hide removes the adorner from that same layer.
        _layer = AdornerLayer.GetAdornerLayer(AdornedElement);
        if (_layer == null)
            return;

        _isShown = true;
        _layer.Add(this);
    }

    private void Hide()
    {
        if (!_isShown)
            return;

        _isShown = false;
        _layer?.Remove(this);

    }

    protected override void OnRender(DrawingContext dc)
    {
        if (_overflowCount > 0)
        {
            string overflowText = Converters.CountDisplayConverter.ToOverflowDisplayString(_overflowCount);

            FormattedText formattedText = CreateFormattedTextDisplay(overflowText);

            // Centers the text in the rectangle. Example: a rectangle at x 104 that is 72 wide,
            // with text 30 wide, puts the text at x 125. The background is drawn first so the text
            // sits on top.
            var textOrigin = new Point(
                _position.X + (_position.Width - formattedText.Width) / 2,
                _position.Y + (_position.Height - formattedText.Height) / 2);
            dc.DrawRectangle(_panel.OverflowBackground, null, _position);
            dc.DrawText(formattedText, textOrigin);
        }
    }

    private FormattedText CreateFormattedTextDisplay(string count)
    {
        // The DPI scale keeps the text sized correctly on the monitor where the adorner is shown.
        double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

        Typeface typeface = new(_panel.FontFamily, _panel.FontStyle, _panel.FontWeight, _panel.FontStretch);

        // Formats with the current UI culture and the adorner's flow direction.
        return new FormattedText(
            count,
            System.Globalization.CultureInfo.CurrentUICulture,
            FlowDirection,
            typeface,
            _panel.FontSize,
            _panel.OverflowForeground,
            pixelsPerDip);
    }
}
