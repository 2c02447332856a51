/*
 * Turns an EvidenceFileType into an icon by choosing a resource key and passing it to
 * ResourceKeyConverter.Convert. The conversion is one-way, since ConvertBack always throws
 * NotSupportedException. Anything that is not an EvidenceFileType, including null, gets the
 * generic IconFile key.
 */
#nullable enable
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Views.Converters;

namespace Pelravel.Responder.App.Views.Global.Converters;

/// <summary>
/// Maps an <see cref="EvidenceFileType"/> to a corresponding XAML resource (Icon).
/// </summary>
public class EvidenceFileTypeIconConverter : IValueConverter
{
    /// <summary>
    /// One shared instance, so bindings can reference it statically instead of declaring it as a
    /// resource.
    /// </summary>
    public static EvidenceFileTypeIconConverter Instance { get; } = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not EvidenceFileType type)
        {
            return ResourceKeyConverter.Convert("IconFile");
        }

        // Unknown and any enum value not listed here share the generic IconFile key, so an
        // unmapped type still shows an icon rather than nothing.
        return type switch
        {
            EvidenceFileType.Unknown => ResourceKeyConverter.Convert("IconFile"),
            EvidenceFileType.Pdf => ResourceKeyConverter.Convert("IconFiletypePdf"),
            EvidenceFileType.Word => ResourceKeyConverter.Convert("IconFiletypeWord"),
            EvidenceFileType.SoundCloudLink => ResourceKeyConverter.Convert("IconFiletypeScv"),
            _ => ResourceKeyConverter.Convert("IconFile")
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
