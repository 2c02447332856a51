/*
 * Escapes characters that the platform forbids in file names by replacing each with a hex code,
 * using a lookup table built once in the static constructor from Path.GetInvalidFileNameChars.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database;

public static class FileLocationHelper
{
    private static readonly Dictionary<char, string> _invalidFileNameChars;

    static FileLocationHelper()
    {
        // The prefix is the hex text of the percent sign, so for example '/' (0x2F) becomes "25"
        // followed by "2F", which is "252F".
        var escape = ConvertCharToHex('%');

        _invalidFileNameChars = Path.GetInvalidFileNameChars()
            .ToDictionary(
                c => c,
                c => ConvertCharToReplacementString(c, escape)
            );
    }

    private static string ConvertCharToReplacementString(char c, string escape)
    {
        return escape + ConvertCharToHex(c);
    }

    private static string ConvertCharToHex(char c)
    {
        var ascii = (int) c;

        // "X2" gives at least two uppercase hex digits; a character above 0xFF gives four.
        return ascii.ToString("X2", CultureInfo.InvariantCulture);
    }

    #region Extensions

    /// <summary>
    /// Characters not in the table pass through unchanged, and each escaped character adds three
    /// characters to the result.
    /// </summary>
    public static string EnsurePathSafeCharacters(this string path)
    {
        return new string(path
            .SelectMany(ToSafeChars)
            .ToArray()
        );
    }

    private static IEnumerable<char> ToSafeChars(char c)
    {
        if (_invalidFileNameChars.ContainsKey(c))
        {
            return _invalidFileNameChars[c];
        }

        return new[] {c};
    }

    #endregion
}
