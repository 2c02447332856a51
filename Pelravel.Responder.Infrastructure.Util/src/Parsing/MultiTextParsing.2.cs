/*
 * Joins a collection of strings into one comma-separated string, so ["a", "b"] becomes "a,b"; a
 * null or empty collection gives null rather than an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Parsing
{
    public static class MultiTextParsing
    {
        public const Char Separator = ',';

        public static string? FromMultiTextSeparatedValues(this ICollection<string>? values)
        {
            if (values is { } nonNullValues)
            {
                var valuesArray = nonNullValues as string[] ?? nonNullValues.ToArray();

                if (valuesArray.Any())
                    return string.Join(Separator, valuesArray);
            }

            return null;
        }
    }
}
