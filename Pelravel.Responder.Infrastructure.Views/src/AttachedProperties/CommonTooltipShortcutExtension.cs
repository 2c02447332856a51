/*
 * Builds a tooltip string from a CommonShortcut when used in XAML. It reads the gesture's friendly
 * key text and the shortcut's description, and joins them through a bracket format resource when
 * both are present. Otherwise it falls back to whichever one is not blank, and yields null when
 * both are blank.
 */
using System;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties {
    /// <inheritdoc/>
    [MarkupExtensionReturnType(typeof(string))]
    public class CommonTooltipShortcutExtension : MarkupExtension {
        public CommonTooltipShortcutExtension(CommonShortcut shortcut) {
            Shortcut = shortcut;
        }

        [ConstructorArgument("shortcut")]
        private CommonShortcut Shortcut { get; }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            var shortcut = Shortcut.GetGestureDefinition().GetFriendlyShortcutString();
            var shortcutDescription = Shortcut.GetShortcutDescription();
            // When both parts are non-blank, the description fills placeholder 0 of the resource
            // format and the key text fills placeholder 1.
            if (!string.IsNullOrWhiteSpace(shortcut) && !string.IsNullOrWhiteSpace(shortcutDescription)) {
                return string.Format(Resources.Infrastructure_BracketSubText, shortcutDescription, shortcut);
            }

            if (!string.IsNullOrWhiteSpace(shortcut)) return shortcut;
            return !string.IsNullOrWhiteSpace(shortcutDescription) ? shortcutDescription : null;
        }
    }
}
