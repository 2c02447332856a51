/*
 * Draws a count as centred text on a rounded rectangle, using the control's own font settings when
 * measuring and rendering so that both passes agree. MeasureOverride sizes for the text of 99
 * whenever Count is below 100, so badges from 0 to 99 keep one width and only larger counts grow.
 * It then adds padding and border on both sides. OnRender draws the real count, centred in the
 * actual size.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Converters;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class Badge : System.Windows.Controls.Control
{
	public static readonly DependencyProperty CountProperty =
		DependencyProperty.Register(
			name: nameof(Count),
			propertyType: typeof(int),
			ownerType: typeof(Badge),
			typeMetadata: new FrameworkPropertyMetadata(
				defaultValue: 0,
				flags: FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

	public int Count
	{
		get { return (int)GetValue(CountProperty); }
		set { SetValue(CountProperty, value); }
	}

	protected override Size MeasureOverride(Size constraint)
	{
		// Example: Count 7 is measured as the text for 99, while Count 150 is measured with its
		// own text. The constraint is not used.
		var text = CreateFormattedTextDisplay(Count < 100 ? 99 : Count);

		// An attached desired line height, when set, can make the badge taller than its text;
		// without one, only the text height counts.
		double desiredLineHeight = TextBlockExtensions.GetDesiredLineHeight(this) ?? 0;

		var size = new Size(
			text.Width,
			Math.Max(text.Height, desiredLineHeight));

		size.Width += (Padding.Left + Padding.Right) + (BorderThickness.Left + BorderThickness.Right);
		size.Height += (Padding.Top + Padding.Bottom) + (BorderThickness.Top + BorderThickness.Bottom);

		return size;
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);

		var text = CreateFormattedTextDisplay(Count);
		double x = 0.5 * (ActualWidth - text.Width);
		double y = 0.5 * (ActualHeight - text.Height);

		CornerRadius cornerRadius = UIExtensions.GetCornerRadius(this);

		// The pen thickness uses BorderThickness.Left only; radiusX comes from
		// CornerRadius.BottomLeft and radiusY from TopLeft.
		drawingContext.DrawRoundedRectangle(
			Background,
			new Pen(BorderBrush, BorderThickness.Left),
			new Rect(0, 0, ActualWidth, ActualHeight),
			cornerRadius.BottomLeft,
			cornerRadius.TopLeft);

		drawingContext.DrawText(text, new Point(x, y));
	}

	private FormattedText CreateFormattedTextDisplay(int count)
	{
		// The DPI is read from this visual, so the text is shaped for the display the control is
		// on.
		double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
		return CreateFormattedTextDisplay(count, pixelsPerDip);
	}

	private FormattedText CreateFormattedTextDisplay(int count, double pixelsPerDip)
	{
		// Copy label rendering logic from TextBlock to match formatting
		var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);

		return new FormattedText(
			CountDisplayConverter.ToCountDisplayString(count),
			CultureInfo.CurrentUICulture,
			FlowDirection,
			typeface,
			FontSize,
			Foreground,
			pixelsPerDip);
	}
}
