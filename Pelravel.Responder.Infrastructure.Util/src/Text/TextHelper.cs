/*
 * Keyword search that is case-insensitive by default. One method tests for a match; the other
 * lazily yields every non-overlapping match position.
 */
namespace Pelravel.Responder.Infrastructure.Util.Text;

public static class TextHelper
{
    public static bool TextContainsKeyword(string? text, string keyword, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        // Blank text returns false before IndexOf runs. An empty keyword matches at 0, so it
        // returns true.
        return text.IndexOf(keyword, comparison) >= 0;
    }

    public static IEnumerable<int> GetIndexesOfKeyword(this string? text, string keyword, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
    {
        if (string.IsNullOrWhiteSpace(text) || string.IsNullOrEmpty(keyword))
        {
            yield break; // Empty return
        }

        var index = 0;
        while (index >= 0 && index < text.Length)
        {
            // The search resumes after each match, so "aaaa" with "aa" yields 0 and 2.
            index = text.IndexOf(keyword, index, comparison);
            if (index >= 0)
            {
                yield return index;
                // Move the index to the end of the current match to continue searching
                index += keyword.Length;
            }
        }
    }
}
