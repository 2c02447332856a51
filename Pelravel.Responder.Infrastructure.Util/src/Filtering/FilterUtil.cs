/*
 * Case-insensitive text filtering. The match is true when the filter occurs in any of several
 * strings, or when any of several IFilterable items reports that it contains the filter. All
 * string matching goes through ContainsFilterText with an invariant-culture, case-insensitive
 * comparison.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Filtering;

public static class FilterUtil
{
    /// <summary>
    /// Returns if any of the texts contain the text fiter
    /// </summary>
    /// <param name="textFilter">The text filter to search in all the text</param>
    /// <param name="text">All the text to search in</param>
    /// <returns>
    /// <c>true</c> if any text contains the text filter, otherwise 
    /// <c>false</c>
    /// </returns>
    public static bool ContainsAnyFilterText(string textFilter, params string[] text)
    {
        // Null entries among the texts count as non-matching rather than throwing, because
        // ContainsFilterText accepts a null string. An empty text list returns false.
        return text.Any(x => x.ContainsFilterText(textFilter));
    }

    /// <summary>
    /// Returns if any <see cref="IFilterable"/> objects contain the text fiter
    /// </summary>
    /// <param name="filterable">The <see cref="IFilterable"/> to search in</param>
    /// <param name="textFilter">The text filter to search in all the <see cref="IFilterable"/> objects</param>
    /// <returns>
    /// <c>true</c> if any <see cref="IFilterable"/> contains the text filter, otherwise 
    /// <c>false</c>
    /// </returns>
    public static bool ContainsAnyFilterText(this IEnumerable<IFilterable>? filterable, string textFilter)
    {
        if (filterable == null)
        {
            return false;
        }

        // A null or empty sequence returns false. Each item decides a match through its own
        // ContainsText, and the search stops at the first match.
        return filterable.Any(x => x.ContainsText(textFilter));
    }


    /// <summary>
    /// Returns if the combined text contains the text fiter
    /// </summary>
    /// <param name="text">The text to search in</param>
    /// <param name="textFilter">The text filter to search in the text</param>
    /// <returns>
    /// <c>true</c> if the text contains the text filter, otherwise 
    /// <c>false</c>
    /// </returns>
    public static bool ContainsFilterText(this string? text, string textFilter)
    {
        // The comparison is invariant-culture and case-insensitive, so "abc" matches "ABC". A null
        // text returns false, while an empty filter matches any non-null text.
        return text?.Contains(textFilter, System.StringComparison.InvariantCultureIgnoreCase) ?? false;
    }
}
