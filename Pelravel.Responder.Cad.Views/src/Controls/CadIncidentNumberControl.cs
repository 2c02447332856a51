/*
 * Draws a two-part incident number directly in OnRender instead of through a template: LeftText in
 * the control's own font weight, followed by RightText in semi-bold. MeasureOverride,
 * CalculateDesiredMinWidth and OnRender all build their FormattedText through one helper, so their
 * widths agree. A change to either text recomputes the read-only Value string. Each change to
 * Value is then raised to UI Automation listeners through the control's own automation peer, which
 * also reports Value as the element's name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Cad.Views.Controls
{
    /// <summary>
    /// Displays <code>LeftText</code> followed by <code>RightText</code> (semi-bold), drawn in <code>OnRender(DrawingContext drawingContext)</code> using <code>FormattedText</code>.
    /// If the <code>FormattedText</code> of the left and right text is wider than the allocated rendering size (<code>RenderSize</code>), the left text is replaced
    /// by an ellipsis (...) and the line is shifted so that the right text stays fully visible at the right edge.
    /// The vertical render offset (<code>lineHeightOffSet</code>) is based on the larger of the right text height and the attached desired line height.
    /// </summary>
    public class CadIncidentNumberControl : Control
    {
        public CadIncidentNumberControl()
        {
            // Clipping is needed because OnRender can draw at a negative x when even the ellipsis
            // and RightText overflow. The control is display-only, so it takes no keyboard focus.
            ClipToBounds = true;
            Focusable = false;
            IsTabStop = false;
        }
        
        private const string Ellipsis = "...";

        /// <summary>
        /// AffectsRender makes a change redraw the text, and the change callback also refreshes
        /// Value.
        /// </summary>
        public static readonly DependencyProperty LeftTextProperty =
            DependencyProperty.Register(nameof(LeftText), typeof(string), typeof(CadIncidentNumberControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnTextValueChanged));

        public static readonly DependencyProperty RightTextProperty =
            DependencyProperty.Register(nameof(RightText), typeof(string), typeof(CadIncidentNumberControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnTextValueChanged));

        /// <summary>
        /// Value is written only by OnTextValueChanged through its private setter. Its callback
        /// forwards each change to automation listeners.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(string), typeof(CadIncidentNumberControl),
                new PropertyMetadata(null, OnValueChanged));

        public string? LeftText
        {
            get => (string?)GetValue(LeftTextProperty);
            set => SetValue(LeftTextProperty, value);
        }

        public string? RightText
        {
            get => (string?)GetValue(RightTextProperty);
            set => SetValue(RightTextProperty, value);
        }

        public string? Value
        {
            get => (string?)GetValue(ValueProperty);
            private set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Returns the minimum desired width: the width of the <code>RightText</code> plus an ellipsis (...).
        /// </summary>
        /// <returns>The minimum desired width</returns>
        public double CalculateDesiredMinWidth()
        {
            // Uses the same weights as OnRender, so at this width or more OnRender keeps
            // rightMargin at 0 even with the ellipsis shown.
            var rightFormattedText = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);
            var ellypsisFormattedText = CreateFormattedTextDisplay(Ellipsis, FontWeight);
            return rightFormattedText.Width + ellypsisFormattedText.Width;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Under an unbounded or NaN width, no text is measured and the base measurement is
            // returned.
            if (double.IsInfinity(constraint.Width) || double.IsNaN(constraint.Width))
            {
                return base.MeasureOverride(constraint);
            }

            var leftFormattedText = CreateFormattedTextDisplay(LeftText ?? string.Empty, FontWeight);
            var rightFormattedText = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);
            var ellypsisFormattedText = CreateFormattedTextDisplay(Ellipsis, FontWeight);

            // Example: left text 40 wide, right text 30, constraint 60. The total of 70 exceeds
            // 60, so the desired width becomes 30 plus the ellipsis width, the same as
            // CalculateDesiredMinWidth. The height is always the RightText height.
            var totalTextWidth = leftFormattedText.Width + rightFormattedText.Width;

            // If there is sufficient space to display the left and right text string if not then account for the ellipse  
            return new Size(
                totalTextWidth <= constraint.Width ? totalTextWidth : rightFormattedText.Width + ellypsisFormattedText.Width,
                rightFormattedText.Height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Text is rebuilt on every render from the current font, foreground and DPI.
            var leftFormattedText = CreateFormattedTextDisplay(LeftText ?? string.Empty, FontWeight);
            var rightFormattedText = CreateFormattedTextDisplay(RightText ?? string.Empty, FontWeights.SemiBold);

            // If there is insufficient space to display both texts, replace the left text with an ellipsis
            if (leftFormattedText.Width + rightFormattedText.Width > RenderSize.Width)
            {
                // The whole left text is swapped for the ellipsis; no partial prefix is kept. The
                // width check below is repeated with the ellipsis in place.
                leftFormattedText = CreateFormattedTextDisplay(Ellipsis, FontWeight);
            }

            // Line height used to calculate the vertical offset that DrawingContext.DrawText() uses as its Y position.
            var formattedTextHeight = Math.Max(rightFormattedText.Height, TextBlockExtensions.GetDesiredLineHeight(this) ?? 0);

            // Non-zero only when even the ellipsis plus RightText are wider than the render width.
            // The negative value shifts both texts left so RightText ends at the right edge.
            // Example: width 80, ellipsis 12, right text 90 gives 102 > 80, so rightMargin is -22,
            // the ellipsis starts at -22 and RightText runs from -10 to 80.
            var rightMargin = leftFormattedText.Width + rightFormattedText.Width > RenderSize.Width
                ? RenderSize.Width - (leftFormattedText.Width + rightFormattedText.Width)
                : 0;

            // formattedTextHeight is at least the RightText height; the attached desired line
            // height raises it when larger, and a null attached value counts as 0.
            var lineHeightOffSet = GetLineHeightOffset(FontSize, FontFamily.LineSpacing, formattedTextHeight);

            // Render the left and right text
            drawingContext.DrawText(leftFormattedText,
                new Point(rightMargin, lineHeightOffSet));
            // RightText starts right after whichever left text was chosen, the full text or the
            // ellipsis.
            drawingContext.DrawText(rightFormattedText,
                new Point(leftFormattedText.Width + rightMargin, lineHeightOffSet));
        }

        // Calculates the vertical offset that centers a line of text within the desired line height.
        private static double GetLineHeightOffset(double fontSize, double lineSpacing, double desiredLineHeight)
        {
            // Example: desired height 20, FontSize 12, line spacing 1.2 gives (20 - 14.4) / 2 =
            // 2.8. The result turns negative when the font's line is taller than the desired
            // height, which moves the text up.
            return (desiredLineHeight - (fontSize * lineSpacing)) / 2;
        }

        private FormattedText CreateFormattedTextDisplay(string text, FontWeight fontWeight)
        {
            // The element's pixels-per-dip is used so that measured widths match the drawn pixels.
            // The typeface copies the control's family, style and stretch, with only the weight
            // supplied by the caller.
            var dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface(FontFamily, FontStyle, fontWeight, FontStretch);
            return new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection, typeface,
                FontSize, Foreground, dpi);
        }

        private static void OnTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not CadIncidentNumberControl control) return;

            // Value is null only when both parts are null; otherwise a missing part counts as
            // empty. Example: "AB" and "123" give "AB123", and null and "123" give "123".
            control.Value = control.LeftText == null && control.RightText == null
                ? null
                : (control.LeftText ?? string.Empty) + (control.RightText ?? string.Empty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not CadIncidentNumberControl control) return;
            // Old and new values are strings or null, so the casts hold. The property system calls
            // back only on an actual change, so setting the same string raises nothing.
            control.RaiseValueChange((string)e.OldValue, (string)e.NewValue);
        }

        private void RaiseValueChange(string oldValue, string newValue)
        {
            // All work is skipped when no automation client listens for property changes. The
            // event is raised only when the element's peer is this control's own peer type.
            if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
            {
                if (UIElementAutomationPeer.FromElement(this) is CadIncidentNumberControlAutomationPeer peer)
                {
                    peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
                }
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // This peer is what exposes Value to screen readers as the element's name and as its
            // value.
            return new CadIncidentNumberControlAutomationPeer(this);
        }
    }
}
