/*
 * Looks up a shortcut's localized description under the resource key "Infrastructure_" followed by
 * the enum value's name, so a value named X reads Infrastructure_X, and returns null when no such
 * resource exists.
 */
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

public static class CommonShortcutExtensions
{
    public static string? GetShortcutDescription(this CommonShortcut shortcut)
    {
        var resourceKey = $"Infrastructure_{shortcut}";
        return Resources.ResourceManager.GetString(resourceKey);
    }
}
