/*
 * Builds a new Style when the XAML is loaded. It copies the setters, triggers and resources of two
 * source styles into that Style, the base style first and then the merge style. Each source is
 * either a Style instance or a resource key that is looked up as a static resource. MergeStyle
 * walks each style's BasedOn chain first, so a style's ancestors contribute their entries before
 * the style's own entries.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

[MarkupExtensionReturnType(typeof(Style))]
public class MergedStyleExtension : MarkupExtension
{
    private readonly object _baseStyle;
    private readonly object _mergeStyle;

    public MergedStyleExtension(object baseStyle, object mergeStyle)
    {
        _baseStyle = baseStyle;
        _mergeStyle = mergeStyle;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var result = new Style();

        // The base style is copied first. When both styles define the same resource key, the merge
        // style's value overwrites the base style's value in step 47.
        MergeStyle(result, FindStyle(serviceProvider, _baseStyle));
        MergeStyle(result, FindStyle(serviceProvider, _mergeStyle));

        return result;
    }

    private static Style FindStyle(IServiceProvider serviceProvider, object value)
    {
        // Any value that is not a Style is treated as a resource key. A lookup that yields
        // something other than a Style returns null, and MergeStyle then skips that source.
        return value as Style ?? new StaticResourceExtension(value).ProvideValue(serviceProvider) as Style;
    }

    public static void MergeStyle(Style baseStyle, Style styleDefinitions)
    {
        if (baseStyle == null || styleDefinitions == null)
            return;

        // Recursing before copying places the deepest ancestor's setters and triggers first in the
        // result.
        if (styleDefinitions.BasedOn != null)
            MergeStyle(baseStyle, styleDefinitions.BasedOn);

        styleDefinitions.Setters.ForEach(x => baseStyle.Setters.Add(x));
        styleDefinitions.Triggers.ForEach(x => baseStyle.Triggers.Add(x));
        // The indexer assignment replaces a key that is already present, so a repeated key keeps
        // the value from the style copied last.
        styleDefinitions.Resources.Keys.OfType<object>().ForEach(x => baseStyle.Resources[x] = styleDefinitions.Resources[x]);
    }
}
