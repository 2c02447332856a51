/*
 * A markup extension that turns a RichTextTooltip value into tooltip text. The constructor
 * argument picks the entry, and ProvideValue looks up its label and shortcut text from resources
 * and hands both to the inherited GenerateTooltip.
 */
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using System;
using System.Windows.Markup;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText;

/// <summary>
/// The declared return type tells XAML tooling that ProvideValue yields a string.
/// </summary>
[MarkupExtensionReturnType(typeof(String))]
public class RichTextTooltipExtension : BaseTooltipShortcutExtension {
    public RichTextTooltipExtension(RichTextTooltip shortcut) { Shortcut = shortcut; }

    /// <summary>
    /// The attribute ties this property to the constructor's "shortcut" parameter, so XAML
    /// serialization can rebuild the extension through its constructor.
    /// </summary>
    [ConstructorArgument("shortcut")]
    private RichTextTooltip Shortcut { get; }

    public override object ProvideValue(IServiceProvider serviceProvider) {
        return GenerateTooltip(Shortcut.ToLabel(), Shortcut.ToShortcut());
    }
}
