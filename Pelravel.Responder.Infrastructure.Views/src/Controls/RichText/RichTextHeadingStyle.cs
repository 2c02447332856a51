/*
 * Describes paragraph heading styles by an HTML-style tag, a localized label, a font size and an
 * optional border brush. It recognises a paragraph's style from that paragraph's font size and
 * border brush. Normal is cached, but the heading properties build new instances on each read, so
 * equality and hashing use Tag alone. AllStyles offers only Normal and H1 to H4; H5 and H6 are
 * reachable only through their own properties.
 */
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public class RichTextHeadingStyle : IEquatable<RichTextHeadingStyle>
	{
		public const double PFontSize = 21;
		public const double H1FontSize = 54;
		public const double H2FontSize = 36;
		public const double H3FontSize = 30;
		public const double H4FontSize = 24;
		/// <summary>
		/// H5 shares the paragraph size of 21, so in IsMatch only its border brush separates it
		/// from Normal.
		/// </summary>
		public const double H5FontSize = PFontSize;
		public const double H6FontSize = 18;

		// ReSharper disable once MemberInitializerValueIgnored
		public RichTextHeadingStyle() : this("p", ViewModels.Properties.Resources.Infrastructure_Normal, PFontSize)
		{
		}

		private RichTextHeadingStyle(string tag, string label, double fontSize, SolidColorBrush borderBrush = null)
		{
			Tag = tag;
			Label = label;
			FontSize = fontSize;
			BorderBrush = borderBrush;
		}

		public string Label { get; }

		public string Tag { get; }

		public double FontSize { get; }

		public Brush BorderBrush { get; }

		/// <summary>
		/// Each heading level gets its own brush, so IsMatch can tell levels apart by border brush
		/// as well as by size.
		/// </summary>
		private static readonly SolidColorBrush s_h1BorderBrush = RichTextBrushHelper.FromHex("#00000001");

		private static readonly SolidColorBrush s_h2BorderBrush = RichTextBrushHelper.FromHex("#00000002");

		private static readonly SolidColorBrush s_h3BorderBrush = RichTextBrushHelper.FromHex("#00000003");

		private static readonly SolidColorBrush s_h4BorderBrush = RichTextBrushHelper.FromHex("#00000004");

		private static readonly SolidColorBrush s_h5BorderBrush = RichTextBrushHelper.FromHex("#00000005");

		private static readonly SolidColorBrush s_h6BorderBrush = RichTextBrushHelper.FromHex("#00000006");

		public static List<RichTextHeadingStyle> AllStyles =>
		[
			Normal,
			H1,
			H2,
			H3,
			H4
		];

		/// <summary>
		/// Created once on first read; the parameterless constructor builds a separate instance
		/// with the same tag, label and size, which still compares equal.
		/// </summary>
		public static RichTextHeadingStyle Normal => s_normal ??= new RichTextHeadingStyle(
			"p",
			ViewModels.Properties.Resources.Infrastructure_Normal,
			PFontSize);

		public static RichTextHeadingStyle H1 => new RichTextHeadingStyle(
			"h1", 
			ViewModels.Properties.Resources.Infrastructure_Heading1, 
			H1FontSize,
			s_h1BorderBrush);

		public static RichTextHeadingStyle H2 => new RichTextHeadingStyle(
			"h2", 
			ViewModels.Properties.Resources.Infrastructure_Heading2, 
			H2FontSize,
			s_h2BorderBrush);

		public static RichTextHeadingStyle H3 => new RichTextHeadingStyle(
			"h3",
			ViewModels.Properties.Resources.Infrastructure_Heading3, 
			H3FontSize,
			s_h3BorderBrush);

		public static RichTextHeadingStyle H4 => new RichTextHeadingStyle(
			"h4", 
			ViewModels.Properties.Resources.Infrastructure_Heading4, 
			H4FontSize, 
			s_h4BorderBrush);

		public static RichTextHeadingStyle H5 => new RichTextHeadingStyle(
			"h5",
			ViewModels.Properties.Resources.Infrastructure_Heading5,
			H5FontSize,
			s_h5BorderBrush);

		public static RichTextHeadingStyle H6 => new RichTextHeadingStyle(
			"h6",
			ViewModels.Properties.Resources.Infrastructure_Heading6,
			H6FontSize,
			s_h6BorderBrush);

		private static RichTextHeadingStyle s_normal;

		/// <summary>
		/// Size and brush must both agree; Normal has no brush, so it matches a paragraph only when
		/// BrushHelper.IsEqual accepts that paragraph's brush against null.
		/// </summary>
		public bool IsMatch(double fontSize, Brush borderBrush)
		{
			return
				Equals(FontSize, fontSize) &&
				BrushHelper.IsEqual(borderBrush, BorderBrush);
		}

		/// <summary>
		/// Only Tag is compared, so reading H1 twice gives two separate objects that are still
		/// equal.
		/// </summary>
		public bool Equals(RichTextHeadingStyle other)
		{
			if (other == null)
				return false;
			return Tag == other.Tag;
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals(obj as RichTextHeadingStyle);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Tag);
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
