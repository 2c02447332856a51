/*
 * Draws an incident number as a plain left part followed by a semibold right part. When both parts
 * do not fit, the left part is replaced by an ellipsis and the text is right-aligned, so the right
 * part stays visible. Changing either text recomputes the read-only Value, their concatenation.
 * Value in turn feeds the automation peer and raises a UI Automation property-changed event.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class CadIncidentNumberControl : Control
{
    /// <summary>
    /// AffectsRender triggers a redraw on change, and OnTextValueChanged rebuilds Value from both
    /// texts.
    /// </summary>
    public static readonly DependencyProperty LeftTextProperty
        = DependencyProperty.Register(nameof(LeftText), typeof(string),
            typeof(CadIncidentNumberControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnTextValueChanged));

    public static readonly DependencyProperty RightTextProperty
        = DependencyProperty.Register(nameof(RightText), typeof(string),
            typeof(CadIncidentNumberControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnTextValueChanged));

    /// <summary>
    /// Value is derived only; its change callback forwards old and new values to automation
    /// listeners.
    /// </summary>
    public static readonly DependencyProperty ValueProperty
        = DependencyProperty.Register(nameof(Value), typeof(string), typeof(CadIncidentNumberControl),
            new PropertyMetadata(null, new PropertyChangedCallback(OnValueChanged)));

    public string LeftText
    {
        get => (string)GetValue(LeftTextProperty);
        set => SetValue(LeftTextProperty, value);
    }

    public string RightText
    {
        get => (string)GetValue(RightTextProperty);
        set => SetValue(RightTextProperty, value);
    }

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        // The private setter keeps Value in step with LeftText and RightText; callers set those
        // instead.
        private set => SetValue(ValueProperty, value);
    }

    private const string Ellipsis = "…";

    public CadIncidentNumberControl()
    {
        // Clipping hides the part of the drawing pushed past the left edge when OnRender shifts
        // text by a negative offset.
        ClipToBounds = true;
        Focusable = false;
        IsTabStop = false;
    }

    /// <summary>
    /// Returns the narrowest width that still shows the whole right part: the semibold right width
    /// plus one ellipsis, with a null RightText measured as an empty string.
    /// </summary>
    public double CalculateDesiredMinWidth()
    {
        var rightDisplay = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);
        var ellipsis = CreateFormattedTextDisplay(Ellipsis, FontWeight);
        return rightDisplay.Width + ellipsis.Width;
    }

    /// <summary>
    /// Reports the full text width when it fits the constraint, otherwise right plus ellipsis. For
    /// example, with left 80, right 40 and ellipsis 10, a width of 100 gives 50, while 200 gives
    /// 120. An infinite width is not NaN and so always yields the full width. The height is the
    /// right part's height.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
        if (!double.IsNaN(constraint.Width))
        {
            var leftDisplay = CreateFormattedTextDisplay(LeftText ?? string.Empty, FontWeight);
            var rightDisplay = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);
            var ellipsisDisplay = CreateFormattedTextDisplay(Ellipsis, FontWeight);
            var allDisplayWidth = leftDisplay.Width + rightDisplay.Width;

            var width = allDisplayWidth > constraint.Width
                ? (rightDisplay.Width + ellipsisDisplay.Width)
                : allDisplayWidth;

            return new Size(width, rightDisplay.Height);
        }
        return base.MeasureOverride(constraint);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        // Compares against the arranged RenderSize rather than the measure constraint, so the
        // choice of ellipsis follows the final layout width.
        base.OnRender(drawingContext);

        var leftDisplay = CreateFormattedTextDisplay(LeftText ?? string.Empty, FontWeight);
        var rightDisplay = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);

        if (leftDisplay.Width + rightDisplay.Width > RenderSize.Width)
        {
            // The left part is replaced by the ellipsis at the control's own weight, while the
            // right part keeps its SemiBold weight.
            leftDisplay = CreateFormattedTextDisplay(Ellipsis, FontWeight);
        }

        var desiredLineHeight = Math.Max(
            rightDisplay.Height,
            TextBlockExtensions.GetDesiredLineHeight(this).GetValueOrDefault()    // Allow the line height to be overridden
        );

        // A negative offset right-aligns text that still overflows. For example, with width 50,
        // ellipsis 8 and right 60, the offset is -18, so the right part ends exactly at 50 and
        // clipping cuts off the rest. When the text fits, the offset is 0.
        var leftWidth = leftDisplay.Width + rightDisplay.Width > RenderSize.Width ? RenderSize.Width - (leftDisplay.Width + rightDisplay.Width) : 0;

        // Centers the font's natural line height inside the desired height. For example, size 12
        // with spacing 1.33 gives about 15.96; a desired height of 20 then gives an offset of
        // about 2.02.
        var verticalOffset = GetLineHeightOffset(FontSize, FontFamily.LineSpacing, desiredLineHeight);

        drawingContext.DrawText(leftDisplay, new Point(leftWidth, verticalOffset));
        drawingContext.DrawText(rightDisplay, new Point(leftDisplay.Width + leftWidth, verticalOffset));
    }

    /// <summary>
    /// A result below zero lifts the text upward when the font's line is taller than the desired
    /// height.
    /// </summary>
    private static double GetLineHeightOffset(double fontSize, double lineSpacing, double desiredLineHeight)
    {
        return (desiredLineHeight - (fontSize * lineSpacing)) / 2;
    }

    /// <summary>
    /// Builds text with the control's current DPI, font family, style, stretch, size, foreground
    /// and flow direction; only the weight varies per call.
    /// </summary>
    private FormattedText CreateFormattedTextDisplay(string text, FontWeight fontWeight)
    {
        var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
        var typeface = new Typeface(FontFamily, FontStyle, fontWeight, FontStretch);

        return new FormattedText(
            text,
            System.Globalization.CultureInfo.CurrentUICulture,
            FlowDirection,
            typeface,
            FontSize,
            Foreground,
            pixelsPerDip);
    }

    #region Dependency Property Handlers
    private static void OnTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CadIncidentNumberControl provider)
        {
            // Value is null only when both texts are null. Otherwise a null part counts as empty:
            // Left "ABC" with Right "123" gives "ABC123", and Left null with Right "123" gives
            // "123".
            provider.Value = (provider.LeftText is null && provider.RightText is null)
                ? null
                : (provider.LeftText ?? string.Empty) + (provider.RightText ?? string.Empty);
        }
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CadIncidentNumberControl provider)
        {
            provider.RaiseValueChange((string)e.OldValue, (string)e.NewValue);
        }
    }
    #endregion Dependency Property Handlers

    #region Automation
    private void RaiseValueChange(string oldValue, string newValue)
    {
        // Work is skipped unless some UI Automation client listens for property-changed events.
        if(AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
        {
            // FromElement returns only an already-created peer, so no event is raised before
            // automation has asked for one.
            if(UIElementAutomationPeer.FromElement(this) is CadIncidentNumberControlAutomationPeer peer)
            {
                peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
            }
        }
    }

    /// <summary>
    /// Supplies the custom peer that exposes Value through the Value pattern.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new CadIncidentNumberControlAutomationPeer(this);
    }
    #endregion Automation
}
