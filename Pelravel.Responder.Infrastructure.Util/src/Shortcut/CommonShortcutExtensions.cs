using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.Shortcut
{
    /// <summary>
    /// Helper methods for Common Shortcuts
    /// </summary>
    public static class CommonShortcutExtensions
    {
        /// <summary>
        /// Extension method that converts a Common Shortcut (enum) into a string for the desired OS.
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public static string GetGestureDefinition(this CommonShortcut sc)
        {
            var scString = sc.ToString();
            return CommonShortcutGestureDefinitions.ResourceManager.GetString(scString);
        }
    }
}
