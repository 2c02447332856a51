/*
 * Defines which characters need escaping and which character marks an escape.
 */
namespace Pelravel.Responder.Infrastructure.Util.Text.Escape;

public interface IStringEscapeConfig
{
    char EscapeChar { get; }

    /// <summary>
    /// Checks if the specified character requires escaping.
    /// </summary>
    bool RequiresEscape(char c);
}
