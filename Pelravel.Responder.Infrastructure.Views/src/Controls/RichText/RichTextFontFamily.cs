/*
 * Describes the three font choices offered by the editor, each pairing a display name with a WPF
 * FontFamily, and tests whether a family found in a document belongs to one of them. Default is
 * created once and cached, while Serif and Monospace are rebuilt on every access, so equality goes
 * by Name rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public class RichTextFontFamily : IEquatable<RichTextFontFamily>
	{
		private static RichTextFontFamily s_default;

		public RichTextFontFamily(string name, FontFamily fontFamily)
		{
			Name = name;
			FontFamily = fontFamily;
		}

		public string Name { get; }

		public FontFamily FontFamily { get; }

		public static List<RichTextFontFamily> AllFontFamilies =>
		[
			Default,
			Serif,
			Monospace
		];

		public static RichTextFontFamily Default => s_default ??= new RichTextFontFamily
		(
			"Sans Serif",
			InstalledFontFamily("Roboto")
		);

		public static RichTextFontFamily Serif => new RichTextFontFamily
		(
			"Serif",
			new FontFamily("Times New Roman")
		);

		public static RichTextFontFamily Monospace => new RichTextFontFamily
		(
			"Monospace ",
			InstalledFontFamily("Roboto Mono")
		);

		/// <summary>
		/// Tries family equality first, then the Source string, then every localized family name;
		/// each string must equal this choice's Source or display Name exactly.
		/// </summary>
		public bool IsMatch(FontFamily fontFamily)
		{
			if (fontFamily == null)
				return false;

			if (Equals(FontFamily, fontFamily))
				return true;

			if (IsMatch(fontFamily.Source))
				return true;

			return fontFamily.FamilyNames?.Values != null && fontFamily.FamilyNames.Values.Any(IsMatch);
		}

		public bool IsMatch(string name)
		{
			if (Equals(FontFamily.Source, name))
				return true;

			if (Equals(Name, name))
				return true;

			return false;
		}

		public bool Equals(RichTextFontFamily other) => Equals(Name, other?.Name);

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((RichTextFontFamily)obj);
		}

		public override int GetHashCode() => Name?.GetHashCode() ?? 0;

		public override string ToString() => Name;

		/// <summary>
		/// Builds a family from the font resources packaged in the Views assembly, selecting the
		/// face by the name after the #.
		/// </summary>
		private static FontFamily InstalledFontFamily(string name) => new FontFamily(new Uri("pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Styles/Fonts/Fonts.xaml"), $"pack://application:,,,/Pelravel.Responder.Infrastructure.Views;component/Resources/Fonts/#{name}");
	}
}
