/*
 * Draws a circular avatar: a filled ellipse of diameter Size, then either the person's initials
 * or, when no initials are produced, a faded icon from PersonIconSource. Setting Fullname splits
 * it into FirstName and LastName. Each name change picks a colour token from ColorMappings and
 * binds Background to the resource of that name. FirstName, LastName and PersonIconSource carry
 * AffectsRender, so changing them redraws through OnRender. ColorMappings is built once in the
 * static constructor, with one entry per character of each key string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class Avatar : Control
{
	/// <summary>
	/// Maps single characters to one of the token names below; GetColourTokenName reads it whenever
	/// a name changes.
	/// </summary>
	public static readonly IReadOnlyDictionary<char, string> ColorMappings;

	/// <summary>
	/// Resource keys that SetResourceReference resolves for the Background brush.
	/// </summary>
	public const string Slate = "avatar-slate";
	public const string DarkGreen = "avatar-dark-green";
	public const string Success = "avatar-success";
	public const string MedPurple = "avatar-med-purple";
	public const string DarkPurple = "avatar-dark-purple";
	public const string MedBlue = "avatar-med-blue";
	public const string MedBrown = "avatar-med-brown";

	public const double LargeSize = 32;
	public const double SmallSize = 24;

	/// <summary>
	/// Divisors for the initials font: Size 32 gives 32 / 2 = 16, and Size 24 gives 24 / 1.5 = 16.
	/// </summary>
	public const double LargeSizeFontScale = 2;
	public const double SmallSizeFontScale = 1.5;
	public static readonly DependencyProperty FullnameProperty;
	public static readonly DependencyProperty FirstNameProperty;
	public static readonly DependencyProperty LastNameProperty;
	public static readonly DependencyProperty PersonIconSourceProperty;
	public static readonly DependencyProperty SizeProperty;

	static Avatar()
	{
		// Fullname has no render flag; it redraws indirectly because its callback sets FirstName
		// and LastName, which have one.
		FullnameProperty = DependencyProperty.Register(
			name: nameof(Fullname),
			propertyType: typeof(string),
			ownerType: typeof(Avatar),
			typeMetadata: new FrameworkPropertyMetadata(
				defaultValue: null,
				propertyChangedCallback: OnFullnameChanged));

		FirstNameProperty = DependencyProperty.Register(
			name: nameof(FirstName),
			propertyType: typeof(string),
			ownerType: typeof(Avatar),
			typeMetadata: new FrameworkPropertyMetadata(
				defaultValue: null,
				flags: FrameworkPropertyMetadataOptions.AffectsRender,
				propertyChangedCallback: OnNameChanged));

		LastNameProperty = DependencyProperty.Register(
			name: nameof(LastName),
			propertyType: typeof(string),
			ownerType: typeof(Avatar),
			typeMetadata: new FrameworkPropertyMetadata(
				defaultValue: null,
				flags: FrameworkPropertyMetadataOptions.AffectsRender,
				propertyChangedCallback: OnNameChanged));

		PersonIconSourceProperty = DependencyProperty.Register(
			name: nameof(PersonIconSource),
			propertyType: typeof(Uri),
			ownerType: typeof(Avatar),
			typeMetadata: new FrameworkPropertyMetadata(
				defaultValue: null,
				flags: FrameworkPropertyMetadataOptions.AffectsRender));

		// Size only feeds OnRender's drawing arithmetic; its metadata carries no layout or render
		// flags.
		SizeProperty = DependencyProperty.Register(
			name: nameof(Size),
			propertyType: typeof(double),
			ownerType: typeof(Avatar),
			typeMetadata: new PropertyMetadata(LargeSize));

		// Instance callbacks that read ColorMappings can only run after the static constructor has
		// finished, so assigning it after the registrations is enough.
		ColorMappings = GenerateColourMappings();

		// Makes WPF look up the default style keyed by the Avatar type, so theme styles for Avatar
		// apply to it.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(Avatar), new FrameworkPropertyMetadata(typeof(Avatar)));
	}

	public string Fullname
	{
		get { return (string)GetValue(FullnameProperty); }
		set { SetValue(FullnameProperty, value); }
	}

	public string FirstName
	{
		get { return (string)GetValue(FirstNameProperty); }
		set { SetValue(FirstNameProperty, value); }
	}

	public string LastName
	{
		get { return (string)GetValue(LastNameProperty); }
		set { SetValue(LastNameProperty, value); }
	}

	public Uri PersonIconSource
	{
		get { return (Uri)GetValue(PersonIconSourceProperty); }
		set { SetValue(PersonIconSourceProperty, value); }
	}

	public double Size
	{
		get { return (double)GetValue(SizeProperty); }
		set { SetValue(SizeProperty, value); }
	}

	protected override void OnRender(DrawingContext dc)
	{
		base.OnRender(dc);

		RenderBackground(dc);

		// Initials depend on Size as well as on the names; an empty or whitespace result falls
		// through to the icon.
		string initials = AvatarExtensions.GenerateInitials(FirstName, LastName, Size);

		if (!string.IsNullOrWhiteSpace(initials))
		{
			RenderText(dc, initials);
			return;
		}

		RenderImage(dc);
	}

	private void RenderBackground(DrawingContext dc)
	{
		var circleBorderThickness = 1D;
		// The circle is anchored at the top-left corner: a Size of 32 gives a circle centred at
		// (16,16) with radius 16, whatever the RenderSize.
		var radius = Size / 2;
		var center = new Point(radius, radius);

		dc.DrawEllipse(Background, new Pen(BorderBrush, circleBorderThickness), center, radius, radius);
	}

	private void RenderText(DrawingContext dc, string initials)
	{
		// Example: Size 28 is below LargeSize, so the font size is 28 / 1.5 ≈ 18.7.
		double fontSize = Size >= LargeSize ? Size / LargeSizeFontScale : Size / SmallSizeFontScale;
        Typeface typeface = new(FontFamily, FontStyle, FontWeight, FontStretch);
        var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

        var formattedText = new FormattedText(
            initials,
            System.Globalization.CultureInfo.CurrentUICulture,
            FlowDirection,
            typeface,
            fontSize,
            this.Foreground,
            pixelsPerDip);

        // Essentially a Center HorizontalAlignment/VerticalAlignment + Margin="auto"
        double offsetX = (RenderSize.Width - formattedText.Width)  / 2;
        // Centres the text on RenderSize, the arranged size, while the circle uses Size; the two
        // line up when the control is arranged at Size by Size.
        double offsetY = (RenderSize.Height - formattedText.Height) / 2;

        dc.DrawText(formattedText, new Point(offsetX, offsetY));
    }

	private void RenderImage(DrawingContext dc)
	{
        if (PersonIconSource is not null)
        {
            DrawingGroup resource = ResourceHelper.GenerateDrawingGroup(PersonIconSource);
            // The white fill at 20% opacity is applied to the whole drawing before it is clipped
            // and drawn.
            SvgIconRenderer.ApplyFillToGroup(resource, new SolidColorBrush(Colors.White) { Opacity = 0.2 });
            
            
            double radiusX =  resource.Bounds.Width / 2;    
            double radiusY = resource.Bounds.Height / 2;

            double centreX = radiusX + resource.Bounds.X;
            double centreY = radiusY + resource.Bounds.Y;

            // The clip ellipse is in the drawing's own coordinates and inscribed in its bounds, so
            // the corners of a square icon are cut away.
            resource.ClipGeometry = new EllipseGeometry(new Point(centreX, centreY), radiusX, radiusY);

            // Scale up to 80% of circle
            double desiredWidth = RenderSize.Width * 0.8;
            double desiredHeight = RenderSize.Height * 0.8;
        
            double scaleX = desiredWidth / resource.Bounds.Width;   
            double scaleY = desiredHeight / resource.Bounds.Height; 
    
            // Example: a RenderSize of 32 gives a 25.6 target; bounds of 16 by 20 give scaleX 1.6
            // and scaleY 1.28, so a scale of 1.6 yields a 25.6 by 32 image placed at (3.2, 3.2).
            double scale = Math.Max(scaleX, scaleY); // Scale up to max 80% of circle or further

            double x = (RenderSize.Width - desiredWidth) / 2;
            double y = (RenderSize.Height - desiredHeight) / 2;
            double width = resource.Bounds.Width * scale;
            double height = resource.Bounds.Height * scale;

            DrawingImage source = new(resource);
            dc.DrawImage(source, new Rect(x, y, width, height));
        }
	}

	private static void OnFullnameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is Avatar control)
		{
			control.OnFullnameChanged();
		}
	}

	private void OnFullnameChanged()
	{
		(string first, string last) = Fullname.ToFirstAndLastName();
		FirstName = first;
		LastName = last;
	}

	private static void OnNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is Avatar control)
		{
			control.OnNameChanged();
		}
	}

	private void OnNameChanged()
	{
		// FirstName ?? LastName falls back to LastName only when FirstName is null; an empty
		// FirstName is still passed on.
		string tokenName = AvatarExtensions.GetColourTokenName(ColorMappings, FirstName ?? LastName);

		// A resource reference, unlike a fixed brush, is resolved again when the named resource
		// changes or the control moves under different resources.
		this.SetResourceReference(BackgroundProperty, tokenName);
	}

	private static Dictionary<char, string> GenerateColourMappings()
	{
		var mappings = new Dictionary<char, string>();

		AddMappings(mappings, "hpx6", Slate);
		AddMappings(mappings, "gow5", DarkGreen);
		AddMappings(mappings, "fnv4", Success);
		AddMappings(mappings, "emu3", MedPurple);
		AddMappings(mappings, "dlt20", DarkPurple);
		AddMappings(mappings, "cks19", MedBlue);
		AddMappings(mappings, "bjrz8", MedBrown);
		AddMappings(mappings, "aiqy7", DarkGreen);

		return mappings;
	}

	private static void AddMappings(Dictionary<char, string> mappings, string cobaltDef, string token)
	{
		// Every character of the string becomes a key for the token; if a character were already
		// present, the later call would overwrite it.
		foreach (char key in cobaltDef)
		{
			mappings[key] = token;
		}
	}
}
