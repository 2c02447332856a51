using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.Shortcut
{
    /// <summary>
    /// Extensions for helping to construct keystroke shortcuts, as defined by <see cref="IClientShortcutService"/>.
    /// </summary>
    public static class KeyboardLabelExtensions
    {
        /// <summary>
        /// Converts a string to a friendly string using the KeyboardLabels for the desired OS.
        /// </summary>
        /// <param name="shortcutDef">The string representing the shortcut.</param>
        /// <returns>The "friendly" string.</returns>
        public static string GetFriendlyShortcutString(this string shortcutDef)
        {
            if (string.IsNullOrWhiteSpace(shortcutDef))
            {
                return shortcutDef;
            }
            else
            {
                return string.Join('+', shortcutDef.GetKeyLabels());
            }
        }

        /// <summary>
        /// Returns a collection of strings that can be used to label keys when 
        /// displaying a shortcut.
        /// </summary>
        /// <param name="shortcutDef"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetKeyLabels(this string shortcutDef)
        {
            return shortcutDef
                .Split('+')
                .Select(GetFriendlyLabelForKey);
        }

        private static string GetFriendlyLabelForKey(string key)
        {
            var friendlyString = KeyLabels.ResourceManager.GetObject(key) as string;

            return
                (friendlyString != null) ? friendlyString :
                IsDigitKey(key) ? key[1..] :
                key;
        }

        private static bool IsDigitKey(string key) => key.Length == 2 && key.StartsWith("D");
    }
}
