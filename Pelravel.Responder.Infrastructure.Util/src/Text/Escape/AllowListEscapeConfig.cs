using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Text.Escape
{
    /// <summary>
    /// Provides a configured collection of escape scenarios. Inverts the request by providing a collection
    /// of ALLOWED characters.
    /// </summary>
    public class AllowListEscapeConfig : IStringEscapeConfig
    {
        /// <summary>
        /// The character that represents an escape character
        /// </summary>
        public char EscapeChar => _escapeChar;

        private readonly char _escapeChar;
        private readonly HashSet<char> _escapeNotRequiredChars;

        /// <summary>
        /// Creates a new Escape Configuration. The configuration is defined by the allowChars params. Only the allowed
        /// characters don't require an escape, and all others will be escaped.
        /// The "escapeChar" parameter is the character that represents the start of an escape. It always
        /// requires an escape, even if included in the "allowedChars" list.
        /// </summary>
        /// <param name="allowChars">The allowed characters that do not require an escape.</param>
        /// <param name="escapeChar">The character that represents an escape.</param>
        public AllowListEscapeConfig(IEnumerable<char> allowChars, char escapeChar = '\\')
        {
            _escapeChar = escapeChar;

            _escapeNotRequiredChars = new HashSet<char>(allowChars);

            // the escape character can never NOT require escaping.
            _escapeNotRequiredChars.Remove(_escapeChar);
        }

        /// <summary>
        /// Given a character the caller wants to include in their string, identify whether the character
        /// requires an escape using this config.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool RequiresEscape(char c)
        {
            return !_escapeNotRequiredChars.Contains(c);
        }
    }
}
