/*
 * Looks up a shortcut's localized description under the resource key "Infrastructure_" plus the
 * enum value's name.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Shortcut;

namespace Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

public static class CommonShortcutExtensions
{
    public static string GetShortcutDescription(this CommonShortcut shortcut)
    {
        string keyName = nameof(Infrastructure) + "_" + shortcut;
        // ResourceManager returns null when no such key exists.
        return Resources.ResourceManager.GetString(keyName);
    }
}
