/*
 * A markup extension that builds a new Style from two inputs, each given either as a Style or as a
 * resource key. ProvideValue resolves both inputs. It then copies the setters, triggers and
 * resources of the first into a fresh Style, followed by those of the second. Each input's BasedOn
 * chain is flattened into the result before that input's own entries are added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.Util.Extensions;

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

    public override object? ProvideValue(IServiceProvider serviceProvider)
    {
        var mergedStyle = new Style();

        // Resolve each style based on what was passed to the constructor
        var baseStyleResolved = FindStyle(serviceProvider, _baseStyle);
        var mergeStyleResolved = FindStyle(serviceProvider, _mergeStyle);

        MergeStyle(mergedStyle, baseStyleResolved);
        MergeStyle(mergedStyle, mergeStyleResolved);

        return mergedStyle;
    }

    // Helper method to handle both resource keys and direct Style objects
    private static Style FindStyle(IServiceProvider serviceProvider, object value)
    {
        // If it's already a Style, use it as is
        if (value is Style directStyle)
        {
            return directStyle;
        }

        // Otherwise treat it as a resource key and look it up as a static resource
        var resolved = new StaticResourceExtension(value).ProvideValue(serviceProvider);
        return (resolved as Style)!;
    }

    public static void MergeStyle(Style baseStyle, Style? styleDefinitions)
    {
        if (baseStyle == null || styleDefinitions == null)
            return;

        // Handle BasedOn recursively
        if (styleDefinitions.BasedOn != null)
            MergeStyle(baseStyle, styleDefinitions.BasedOn);

        styleDefinitions.Setters.ForEach(x => baseStyle.Setters.Add(x));
        styleDefinitions.Triggers.ForEach(x => baseStyle.Triggers.Add(x));

        // Resources are assigned by key, so when both styles hold the same key, the value copied
        // last (the second style's) is kept.
        styleDefinitions.Resources.Keys.OfType<object>().ForEach(x => baseStyle.Resources[x] = styleDefinitions.Resources[x]);
    }
}
