/*
 * Defines the escape character and which characters require escaping.
 */
namespace Pelravel.Responder.Infrastructure.Util.Text.Escape
{
    public interface IStringEscapeConfig
    {
        char EscapeChar { get; }

        bool RequiresEscape(char c);
    }
}
