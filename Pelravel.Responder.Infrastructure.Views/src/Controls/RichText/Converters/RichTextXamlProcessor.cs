/*
 * Normalizes XAML by parsing it into a Responder node tree and rendering that tree back to XAML,
 * with the light-mode flag passed to the renderer.
 */
using Pelravel.Responder.Infrastructure.Util.RichText;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters;

public static class RichTextXamlProcessor {
    public static string Canonicalize(string xaml, bool isLightMode) {
        var xamlRoot = XamlToResponder.ConvertToBaseNode(xaml);
        return ResponderToXaml.ConvertNode(xamlRoot, isLightMode);
    }
}
