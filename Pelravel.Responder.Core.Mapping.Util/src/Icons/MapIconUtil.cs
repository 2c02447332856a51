using System.IO;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;

/// <summary>
/// The Map Icon Util.
/// </summary>
public static class MapIconUtil
{
    // Base Namespace for the Base Icon Files
    public const string BaseIconNamespace = "Pelravel.Responder.Core.Mapping.Views";
    public const string IconNameSpace = "Pelravel.Responder.Infrastructure.Views";
    public const string FallbackIcon = "util_question";
    private const string BaseIcon = "base-icon-template";
    private const string IconExt = "svg";
    private const string IconPath = "Resources/Icons";
    private const string IconResourcePath = "Styles/Icons/Icons.xaml";
    private const string IconBasePath = "Base";
    private const string HighlightSuffix = "highlight";
    private const string FramePrefix = "frame";
    private const string BorderPrefix = "border";
    private const string PinName = "pin";
    private const string VoiceModifierName = "dots";
    private const string AlertModifierOuterName = "alert-outer";
    private const string AlertModifierInnerName = "alert-inner";
    public const string FrameId = "frame";
    public const string BorderId = "border";
    public const string ImageId = "content";
    public const string PinId = "pin";
    public const int SelectedOffset = 24;
    public const int TriangleOffset = 5;
    public const int HouseOffset = 4;
    // 96 dpi, generally specific to svgs.
    public const int DefaultRenderDpi = 96;
    public const int DefaultRenderSize = 128;
    public const double IconRenderSize = 52D;
    public const double IconBoundsSize = 24D;
    public const string DropShadowColor = "#4d000000";
    private static IReadOnlySet<string>? s_iconsName;

    /// <summary>
    /// Used to get the distinct Icon Names present in Icons.xaml
    /// </summary>
    public static IReadOnlySet<string> IconsNames
    {
        get
        {
            return s_iconsName ??= ResourceHelper
                .ListResourcesInDictionary(IconResourcePath, IconNameSpace)
                .Select(x => Path.GetFileNameWithoutExtension(x.Value)?.ToLower()!)
                .OrderBy(s => s)
                .Distinct()
                .ToHashSet();
        }
    }

    /// <summary>
    /// Returns the path to the BaseIcon template, a square with an empty border
    /// </summary>
    /// <returns>A string path to the BaseIcon image.</returns>
    public static string BaseIconPath()
    {
        return BasePathIcon(BaseIcon);
    }

    /// <summary>
    /// Returns the path to SelectedTail. The "tail" of the "pin".
    /// Used to create the effect of a modified map pointer.
    /// </summary>
    /// <returns>A string path to the SelectedTail asset.</returns>
    public static string SelectedTailPath()
    {
        return BasePathIcon(PinName);
    }


    /// <summary>
    /// Returns the path to the map icon border that matches the specified shape.
    /// </summary>
    /// <param name="shape">The <see cref="PipelineMapIconShape"/> of the icon border</param>
    /// <returns>A string path to the appropriate icon border asset.</returns>
    public static string BorderPath(PipelineMapIconShape shape)
    {
        return BasePathIcon($"{BorderPrefix}-{shape.ToString()!.ToLower()}");
    }

    /// <summary>
    /// Returns the path to the map icon highlight that matched the specified shape.
    /// </summary>
    /// <param name="shape">The <see cref="PipelineMapIconShape"/> of the icon highlight</param>
    /// <returns>A string path to the appropriate icon highlight.</returns>
    public static string HighlightPath(PipelineMapIconShape shape)
    {
        return BasePathIcon($"{FramePrefix}-{shape.ToString()!.ToLower()}-{HighlightSuffix}");
    }

    /// <summary>
    /// Returns the path to the map icon shape that matches the specific shape.
    /// </summary>
    /// <param name="shape">The <see cref="PipelineMapIconShape"/> of the icon shape</param>
    /// <returns>A string path to the appropriate icon shape asset.</returns>
    public static string ShapePath(PipelineMapIconShape shape)
    {
        return BasePathIcon($"{FramePrefix}-{shape.ToString()!.ToLower()}");
    }

    /// <summary>
    /// Returns the vector path to the Voice Modifier. The "三 dot"
    /// </summary>
    /// <returns>A string path to the Voice Modifier asset.</returns>
    public static string VoiceModifierPath()
    {
        return BasePathIcon(VoiceModifierName);
    }

    public static string AlertModifierOuterPath()
    {
        return BasePathIcon(AlertModifierOuterName);
    }

    public static string AlertModifierInnerPath()
    {
        return BasePathIcon(AlertModifierInnerName);
    }

    /// <summary>
    /// Returns a path to the specific base icon asset
    /// </summary>
    /// <param name="iconName"> A raw string name to the Base Icon. </param>
    /// <returns> Returns a path string to the Base Icon. </returns>
    private static string BasePathIcon(string iconName)
    {
        return $"{IconPath}/{IconBasePath}/{iconName}.{IconExt}";
    }

    /// <summary>
    /// Returns a path to the specific icon asset given the Icon Name.
    /// </summary>
    /// <param name="iconName">A raw string name to find the Icon.</param>
    /// <returns> Returns a path string to the Icon.</returns>
    public static string ImagePath(string iconName)
    {
        return iconName.EndsWith(IconExt, StringComparison.InvariantCultureIgnoreCase)
            ? $"{IconPath}/{iconName}"
            : $"{IconPath}/{iconName}.{IconExt}";
    }

    /// <summary>
    /// Gets the PipelineMapIconShape offset to the Y Cordinate, to allow for the Top and Bottom Triangle Icons
    /// </summary>
    /// <param name="shape">The Pipeline Map Icon Shape </param>
    /// <returns>Returns an Int offset value for cords. </returns>
    public static int ImageOffset(PipelineMapIconShape shape)
    {
        return shape switch
        {
            PipelineMapIconShape.Triangle => TriangleOffset,
            PipelineMapIconShape.House => HouseOffset,
            _ => 0,
        };
    }
}
