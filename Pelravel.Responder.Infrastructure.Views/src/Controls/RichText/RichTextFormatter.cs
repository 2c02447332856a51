using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Documents;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
	public static class RichTextFormatter
	{
		// https://stackoverflow.com/a/30993720
		// Note: Use of only the http & https protocol intentional. Doesn't handle all cases of a url, but handles the states I want.
		private const string HttpOrHttpsRegex = @"(http|https):\/\/([\w_-]+(?:(?:\.[\w_-]+)+))([\w.,@?^=%&:\/~+#-]*[\w@?^=%&\/~+#-])";

		public static IEnumerable<Inline> FormatTextWithHyperlinks(string text)
		{
			if (string.IsNullOrEmpty(text))
				yield break;

			// Without a colon no address can match, so the regex is skipped.
			if (!text.Contains(':'))
			{
				yield return new Run(text);
				yield break;
			}

			var matches = Regex.Matches(text, HttpOrHttpsRegex);
			if (matches.Count == 0)
			{
				yield return new Run(text);
				yield break;
			}

			var currentPosition = 0;
			foreach (Match potentialUrl in matches)
			{
				if (Uri.TryCreate(
					potentialUrl.Value,
					UriKind.Absolute,
					out var uriResult))
				{
					if (currentPosition < potentialUrl.Index)
					{
						var run = text.Substring(
							currentPosition,
							potentialUrl.Index - currentPosition);
						yield return new Run(run);
					}

					yield return new Hyperlink(new Run(potentialUrl.Value))
					{
						NavigateUri = uriResult
					};
				}
				else
				{
					// A match that Uri rejects is emitted as plain text, together with the text
					// before it.
					var run = text.Substring(
						currentPosition,
						potentialUrl.Index + potentialUrl.Length - currentPosition);
					yield return new Run(run);
				}

				currentPosition = potentialUrl.Index + potentialUrl.Length;
				uriResult = null;
			}

			if (currentPosition < text.Length)
			{
				var run = text.Substring(currentPosition);
				yield return new Run(run);
			}
		}
	}
}
