/*
 * Pairs each of seven font size steps with a string value for HTML and a numeric WPF FontSize, and
 * lists them for a size picker. Every F property returns a new instance, so instances are compared
 * by HtmlFontSize rather than by reference.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public class RichTextFontSize : IEquatable<RichTextFontSize>
	{
		/// <summary>
		/// HTML-side value for each step; F3, for example, pairs "14" with XamlF3 = 21.
		/// </summary>
		public const string HtmlF1 = "10";

		public const string HtmlF2 = "12";

		public const string HtmlF3 = "14";

		public const string HtmlF4 = "16";

		public const string HtmlF5 = "20";

		public const string HtmlF6 = "24";

		public const string HtmlF7 = "36";

		public const double XamlF1 = 15;

		public const double XamlF2 = 18;

		public const double XamlF3 = 21;

		public const double XamlF4 = 24;

		public const double XamlF5 = 30;

		public const double XamlF6 = 36;

		public const double XamlF7 = 54;

		public RichTextFontSize(string htmlFontSize, double xamlFontSize)
		{
			HtmlFontSize = htmlFontSize;
			XamlFontSize = xamlFontSize;
		}

		public double XamlFontSize { get; }

		public string HtmlFontSize { get; }

		/// <summary>
		/// Each read builds a fresh list of fresh instances, ordered from smallest to largest.
		/// </summary>
		public static List<RichTextFontSize> AllFontSizes =>
		[
			F1,
			F2,
			F3,
			F4,
			F5,
			F6,
			F7
		];

		public static RichTextFontSize F1 => new RichTextFontSize(HtmlF1, XamlF1);

		public static RichTextFontSize F2 => new RichTextFontSize(HtmlF2, XamlF2);

		public static RichTextFontSize F3 => new RichTextFontSize(HtmlF3, XamlF3);

		public static RichTextFontSize F4 => new RichTextFontSize(HtmlF4, XamlF4);

		public static RichTextFontSize F5 => new RichTextFontSize(HtmlF5, XamlF5);

		public static RichTextFontSize F6 => new RichTextFontSize(HtmlF6, XamlF6);

		public static RichTextFontSize F7 => new RichTextFontSize(HtmlF7, XamlF7);

		/// <summary>
		/// The comparison is exact: a run sized 21 matches F3, while 20.5 matches no step.
		/// </summary>
		public bool IsMatch(double xamlFontSize)
		{
			return Equals(xamlFontSize, XamlFontSize);
		}

		/// <summary>
		/// Only HtmlFontSize is compared, so two instances of the same step are equal.
		/// </summary>
		public bool Equals(RichTextFontSize other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return HtmlFontSize == other.HtmlFontSize;
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((RichTextFontSize)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(XamlFontSize, HtmlFontSize);
		}

		public override string ToString()
		{
			return HtmlFontSize;
		}
	}
}
