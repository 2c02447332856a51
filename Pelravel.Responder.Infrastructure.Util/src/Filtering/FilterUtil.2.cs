/*
 * Case-insensitive substring matching that tests whether plain strings or filterable items match a
 * filter text; null inputs count as no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Filtering
{
    public static class FilterUtil
    {
        public static bool ContainsAnyFilterText(string textFilter, params string[] text)
        {
            return text.Any(x => ContainsFilterText(x, textFilter));
        }

        public static bool ContainsAnyFilterText(this IEnumerable<IFilterable>? filterable, string textFilter)
        {
            if (filterable == null)
                return false;
                
            return filterable.Any(x => x.ContainsText(textFilter));
        }

        public static bool ContainsFilterText(this string? text, string textFilter)
        {
            // An empty filter matches any non-null text, since every string contains the empty
            // string.
            return text?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) ?? false;
        }
    }
}
