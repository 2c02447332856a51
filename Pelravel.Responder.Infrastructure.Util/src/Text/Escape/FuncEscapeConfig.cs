using System;

namespace Pelravel.Responder.Infrastructure.Util.Text.Escape;

/// <summary>
/// A flexible configuration class that allows for determining whether a character should be escaped.
/// This is NOT an allow list of characters, as if it were, the EscapeChar would often need to be on the list.
/// </summary>
public class FuncEscapeConfig : IStringEscapeConfig
{
    private readonly char _escapeChar;
    private readonly Predicate<char> _allowPredicate;

    /// <summary>
    /// Creates an Escape Config that is defined by a predicate. Using the call-back in the predicate,
    /// the caller will return whether a character should be allowed.
    /// </summary>
    /// <param name="allowPredicate">Returns whether the char should be allowed to remain as is or escaped.</param>
    /// <param name="escapeChar">The character to use to mark an escape.</param>
    public FuncEscapeConfig(Predicate<char> allowPredicate, char escapeChar = '\\')
    {
        _escapeChar = escapeChar;
        _allowPredicate = allowPredicate;
    }

    public char EscapeChar => _escapeChar;

    /// <summary>
    /// Determines if the character should use a character escape.
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public bool RequiresEscape(char c)
    {
        return (c == _escapeChar) || (!_allowPredicate.Invoke(c));
    }
}
