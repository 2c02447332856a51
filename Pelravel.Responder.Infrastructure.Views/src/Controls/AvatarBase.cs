/*
 * Base for round avatar controls that draws itself in OnRender: a filled, bordered circle, then
 * either Text centred in it or, when Text is blank, the IconSource image scaled and clipped to the
 * circle. Size is copied into Width and Height when it changes and after the template is applied,
 * so the drawing, centred at Size / 2, fills the control's box. Text and IconSource changes force
 * a re-render, and Text changes are also raised as UI Automation value changes.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public abstract class AvatarBase : System.Windows.Controls.Control
{
    /// <summary>
    /// LargeSize is the default Size and the threshold for font size, overlap and, in
    /// AvatarExtensions, whether the last initial is shown.
    /// </summary>
    public const double LargeSize = 32.0;
    public const double SmallSize = 24.0;

    public const double LargeSizeFontScale = 2.0;
    public const double SmallSizeFontScale = 1.5;

    public const double LargeOverlapScale = 6.0;
    public const double SmallOverlapScale = 4.0;

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text),
        typeof(string),
        typeof(AvatarBase),
        new FrameworkPropertyMetadata(
            null,
            FrameworkPropertyMetadataOptions.AffectsRender,
            OnTextChanged));

    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
        nameof(IconSource),
        typeof(Uri),
        typeof(AvatarBase),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
        nameof(Size),
        typeof(double),
        typeof(AvatarBase),
        new PropertyMetadata(LargeSize, OnSizeChanged));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Uri IconSource
    {
        get => (Uri)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    public double Size
    {
        get => (double)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    protected AvatarBase()
    {
        IsTabStop = false;
        Focusable = false;
    }

    protected override AutomationPeer OnCreateAutomationPeer() => new AvatarBaseAutomationPeer(this);

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        OnSizeChanged();
    }

    protected override void OnRender(DrawingContext dc)
    {
        base.OnRender(dc);

        // Whitespace-only Text counts as none, so the icon is drawn instead.
        bool hasText = !string.IsNullOrWhiteSpace(Text);

        RenderBackground(dc);

        if (hasText)
        {
            RenderText(dc, Text);
        }
        else
        {
            RenderIcon(dc);
        }
    }

    private void RenderBackground(DrawingContext dc)
    {
        // Only the left border thickness is used as the pen width. With Size 32 and thickness 2
        // the fill radius is 16 and the stroke radius is 15, so the stroke spans 14 to 16 and
        // stays inside the 32 box.
        double borderThickness = BorderThickness.Left;
        double renderRadius = Size / 2.0;
        double penShapeOffset = borderThickness / 2.0;
        double extendedRadius = renderRadius - penShapeOffset;
        Point center = new(renderRadius, renderRadius);

        // Create a filled circle
        dc.DrawEllipse(Background, null, center, renderRadius, renderRadius);

        // Stroke an inset circle (otherwise it'll be clipped)
        dc.DrawEllipse(null, new Pen(BorderBrush, borderThickness), center, extendedRadius, extendedRadius);
    }

    private void RenderText(DrawingContext dc, string text)
    {
        double fontSize = CalculateFontSize(Size);

        // 'CultureInfo.CurrentUICulture' is suggested here: https://learn.microsoft.com/en-us/dotnet/api/system.windows.media.formattedtext.-ctor?view=windowsdesktop-8.0#system-windows-media-formattedtext-ctor(system-string-system-globalization-cultureinfo-system-windows-flowdirection-system-windows-media-typeface-system-double-system-windows-media-brush-system-single)
        Typeface typeFace = new(FontFamily, FontStyle, FontWeight, FontStretch);
        // PixelsPerDip lets the text be laid out for the display's DPI scale.
        double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;

        FormattedText formattedText = new(text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection, typeFace, fontSize, Foreground, dpi);

        // Centre the text
        double xPosition = (RenderSize.Width - formattedText.Width) / 2.0;
        // Centring uses RenderSize, not Size: text 14 wide and 21 tall in a 32 by 32 control is
        // drawn at (9, 5.5).
        double yPosition = (RenderSize.Height - formattedText.Height) / 2.0;
        dc.DrawText(formattedText, new Point(xPosition, yPosition));
    }

    private void RenderIcon(DrawingContext dc)
    {
        // With no IconSource and no text, only the background circle is drawn.
        if (IconSource != null)
        {
            // Set a clip to the radial edges of the border to prevent the image from overflowing
            double clipRadius = Size / 2.0;
            dc.PushClip(new EllipseGeometry(new Point(clipRadius, clipRadius), clipRadius, clipRadius));

            // Generate and add a background scrim to offset low contrast images
            DrawingGroup drawingGroup = ResourceHelper.GenerateDrawingGroup(IconSource);
            ResourceHelper.ApplyFillToGroup(drawingGroup, new SolidColorBrush(Colors.White) { Opacity = 0.2 });

            // Upscale to fill the center 80% of the available space, otherwise clip; this type of artwork often has a lot of padding / whitespace
            double targetContentWidth = RenderSize.Width * 0.8;
            double targetContentHeight = RenderSize.Height * 0.8;

            // Upscale to fill
            double upscaleFactor = Math.Max(targetContentWidth / drawingGroup.Bounds.Width, targetContentHeight / drawingGroup.Bounds.Height);
            // Taking the larger ratio makes the image cover the 80% box in both directions,
            // anchored at the 10% inset. Bounds of 16 by 8 in a 32 by 32 control give ratios 1.6
            // and 3.2, so the image is 51.2 by 25.6 at (3.2, 3.2), and the circle clips the
            // excess.
            double offsetLeft = (RenderSize.Width - targetContentWidth) / 2.0;
            double offsetTop = (RenderSize.Height - targetContentHeight) / 2.0;

            double imageWidth = drawingGroup.Bounds.Width * upscaleFactor;
            double imageHeight = drawingGroup.Bounds.Height * upscaleFactor;

            DrawingImage image = new(drawingGroup);
            dc.DrawImage(image, new Rect(offsetLeft, offsetTop, imageWidth, imageHeight));
        }
    }

    protected virtual double CalculateFontSize(double avatarSize)
    {
        // Below LargeSize the size is divided by 1.5, otherwise by 2: 24 gives 16, 32 gives 16,
        // and 48 gives 24.
        return avatarSize < LargeSize ? avatarSize / SmallSizeFontScale : avatarSize / LargeSizeFontScale;
    }

    public static double CalculateOverlap(double avatarSize)
    {
        // Below LargeSize the size is divided by 4, otherwise by 6: 24 gives 6, and 48 gives 8.
        return avatarSize < LargeSize ? avatarSize / SmallOverlapScale : avatarSize / LargeOverlapScale;
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AvatarBase avatarBase)
        {
            avatarBase.RaiseValueChange((string)e.OldValue, (string)e.NewValue);
        }
    }

    private void RaiseValueChange(string oldValue, string newValue)
    {
        // The change is raised only when a UI Automation client listens for property changes and
        // the element already has an AvatarBaseAutomationPeer; FromElement does not create one.
        if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
        {
            if (UIElementAutomationPeer.FromElement(this) is AvatarBaseAutomationPeer automationPeer)
            {
                automationPeer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
            }
        }
    }

    private static void OnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AvatarBase avatar)
        {
            avatar.OnSizeChanged();
        }
    }

    protected virtual void OnSizeChanged()
    {
        // Keeps the layout box square and equal to Size, which the rendering relies on when it
        // centres the circle and clip at Size / 2.
        Width = Size;
        Height = Size;
    }
}
