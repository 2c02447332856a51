/*
 * Maps a RichTextTooltip value to its tooltip label and key-combination text by building a
 * resource key from the value's string form and reading it from the RichTextKeyboardShortcuts
 * resources.
 */
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText;

public static class RichTextKeyboardShortcutsExtensions {
    public static string? ToLabel(this RichTextTooltip shortcut) {
        // The key is the value's string form plus "_Label", so a value whose text is X reads the
        // resource X_Label; a missing key gives null.
        var propertyName = $"{shortcut}_Label";
        return RichTextKeyboardShortcuts.ResourceManager.GetString(propertyName);
    }

    public static string? ToShortcut(this RichTextTooltip shortcut) {
        // Same scheme with the "_Shortcut" suffix, so label and shortcut for one value must both
        // exist under matching names.
        var propertyName = $"{shortcut}_Shortcut";
        return RichTextKeyboardShortcuts.ResourceManager.GetString(propertyName);
    }
}
