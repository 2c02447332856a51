using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Text.Escape;

/// <summary>
/// An Escape Config that contains a list of characters that should require an escape.
/// </summary>
public class DenyListEscapeConfig : IStringEscapeConfig
{
    public char EscapeChar => _escapeChar;

    private readonly char _escapeChar;
    private readonly HashSet<char> _escapeRequiredChars;

    /// <summary>
    /// Creates a new <see cref="DenyListEscapeConfig"/> class with the list of characters that should be escaped
    /// given by "denyChars". The "escapeChar" is the character that prefaces the escape. It is always
    /// added to the "denyChars" set even if not originally included.
    /// </summary>
    /// <param name="denyChars">The collection of characters that warrant an escape.</param>
    /// <param name="escapeChar">The character that is used to escape.</param>
    public DenyListEscapeConfig(IEnumerable<char> denyChars, char escapeChar = '\\')
    {
        _escapeChar = escapeChar;

        // you can't NOT escape the "escape" character.
        _escapeRequiredChars = new HashSet<char>(denyChars)
        {
            escapeChar
        };
    }

    /// <summary>
    /// Determines if the character requires a character escape.
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public bool RequiresEscape(char c)
    {
        return _escapeRequiredChars.Contains(c);
    }
}
