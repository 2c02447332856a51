/*
 * Markup extensions that build tooltip text from a shortcut's description and its key gesture
 * string. CommonTooltipShortcutExtension reads both from the CommonShortcut given in XAML and
 * passes them to the shared GenerateTooltip formatter.
 */
using System;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    [MarkupExtensionReturnType(typeof(string))]
    public class CommonTooltipShortcutExtension(CommonShortcut shortcut) : BaseTooltipShortcutExtension
    {
        [ConstructorArgument("shortcut")]
        private CommonShortcut Shortcut { get; } = shortcut;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var shortcut = Shortcut.GetGestureDefinition().GetFriendlyShortcutString();
            var label = Shortcut.GetShortcutDescription();
            return GenerateTooltip(label, shortcut);
        }
    }

    public abstract class BaseTooltipShortcutExtension : MarkupExtension
    {
        /// <summary>
        /// When both parts are present, the result is the localized bracket format with label as
        /// argument 0 and shortcut as argument 1. When only one is present, that part is returned
        /// alone. When neither is present, the result is null, so no tooltip text is set.
        /// </summary>
        protected string GenerateTooltip(string label, string shortcut)
        {
            if (!string.IsNullOrWhiteSpace(shortcut) && !string.IsNullOrWhiteSpace(label))
            {
                return string.Format(Resources.Infrastructure_BracketSubText, label, shortcut);
            }

            if (!string.IsNullOrWhiteSpace(shortcut)) return shortcut;
            if (!string.IsNullOrWhiteSpace(label)) return label;

            return null;
        }
    }
}
