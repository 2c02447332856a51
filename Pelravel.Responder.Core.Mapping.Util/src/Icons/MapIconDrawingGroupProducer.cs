/*
 * Builds WPF DrawingGroup images for map icons from SVG resources held in two assemblies, with
 * optional colours from an icon definition. Cobalt definitions become a single recoloured icon.
 * Pipeline definitions become a stack of layers: a shape, then an optional border, an optional
 * voice modifier, the image and an optional alert modifier. Each layer is loaded through the
 * ResourceHelper, recoloured by walking its drawing tree, and added as a child of one group. That
 * group is frozen before it is returned. A separate entry point parses a raw SVG string with
 * SharpVectors, using one shared settings object.
 */
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;
using SharpVectors.Runtime;
using System;
using System.IO;
using System.Windows.Media;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;

public static class MapIconDrawingGroupProducer
{
    private const string UtilQuestion = "util_question";
    private const string UiViewsLayerName = "Pelravel.Responder.Infrastructure.Views";
    private const string CoreMappingViewsLayerName = "Pelravel.Responder.Core.Mapping.Views";

    /// <summary>
    /// Shared reader settings for every GenerateDrawingGroupFromSvg call, since the class is static
    /// and holds no other state.
    /// </summary>
    private static readonly WpfDrawingSettings s_settings = new()
    {
        IncludeRuntime = true,
        InteractiveMode = SvgInteractiveModes.Standard
    };

    /// <summary>
    /// Uses the fallback icon when the named one cannot be loaded. If neither loads, the result is
    /// an empty frozen group rather than null. Border pens that don't exist yet get the
    /// definition's BorderThickness.
    /// </summary>
    public static DrawingGroup ToDrawingGroup(this CobaltMapIconDefinition iconDefinition, ILogger? logger = null)
    {
        DrawingGroup drawingGroup = new();
        DrawingGroup? icon = GenerateIconDrawingGroupFromName(iconDefinition.IconName, UtilQuestion, logger);
        if (icon != null)
        {
            icon.ApplyFill(HexToBrush(iconDefinition.FillColour.Hex, Brushes.Black));
            icon.ApplyPenFill(HexToBrush(iconDefinition.BorderColour.Hex, Brushes.WhiteSmoke), iconDefinition.BorderThickness);
            drawingGroup.Children.Add(icon);
        }
        // Freezing makes the group read-only, so callers and the renderers that wrap it cannot
        // change it afterwards.
        drawingGroup.Freeze();
        return drawingGroup;
    }

    /// <summary>
    /// Children of a DrawingGroup are painted in the order they were added, so each Load call
    /// paints over the one before it. The alert modifier therefore lands on top of the image, and
    /// the shape lies underneath everything.
    /// </summary>
    public static DrawingGroup ToDrawingGroup(this PipelineMapIconDefinition iconDefinition, ILogger? logger = null)
    {
        DrawingGroup drawingGroup = new();
        LoadShapeLayer(drawingGroup, iconDefinition);
        LoadBorderLayer(drawingGroup, iconDefinition);
        LoadVoiceModifier(drawingGroup, iconDefinition);
        LoadIconLayer(drawingGroup, iconDefinition);
        LoadAlertModifier(drawingGroup, iconDefinition);
        drawingGroup.Freeze();
        return drawingGroup;
    }

    /// <summary>
    /// Returns null when Highlight is off, so RenderDrawing can skip that pass. The highlight is
    /// kept apart from the main icon so it can be drawn first, beneath the icon and the selected
    /// tail.
    /// </summary>
    public static DrawingGroup? ToHighlightDrawingGroup(this PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.Highlight)
        {
            DrawingGroup drawingGroup = new();
            LoadHighlightLayer(drawingGroup, iconDefinition);
            drawingGroup.Freeze();
            return drawingGroup;
        }
        return null;
    }

    public static DrawingGroup SelectedTailDrawingGroup()
    {
        DrawingGroup drawingGroup = new();
        LoadSelectedTail(drawingGroup);
        drawingGroup.Freeze();
        return drawingGroup;
    }

    private static void LoadSelectedTail(DrawingGroup svg)
    {
        DrawingGroup? layer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.SelectedTailPath());
        svg.Children.Add(layer);
    }

    private static void LoadHighlightLayer(DrawingGroup svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.Highlight)
        {
            // The highlight outline is recoloured through its pens rather than its fill. Pens it
            // doesn't already have are created with thickness 0, because no thickness is passed.
            DrawingGroup? layer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.HighlightPath(iconDefinition.Shape));
            layer.ApplyPenFill(HexToBrush(iconDefinition.HighlightColour.Hex, Brushes.DarkOrange));
            svg.Children.Add(layer);
        }
    }

    private static void LoadShapeLayer(DrawingGroup svg, PipelineMapIconDefinition iconDefinition)
    {
        DrawingGroup? layer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.ShapePath(iconDefinition.Shape));
        layer.ApplyFill(HexToBrush(iconDefinition.ShapeColour.Hex, Brushes.Black));
        svg.Children.Add(layer);
    }

    private static void LoadBorderLayer(DrawingGroup svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.Border)
        {
            DrawingGroup? layer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.BorderPath(iconDefinition.Shape));
            svg.Children.Add(layer);
        }
    }

    private static void LoadIconLayer(DrawingGroup svg, PipelineMapIconDefinition iconDefinition, ILogger? logger = null)
    {
        DrawingGroup? icon = GenerateIconDrawingGroupFromName(iconDefinition.Image, UtilQuestion, logger);
        if (icon == null)
        {
            return;
        }
        // Scales the image up and moves it into the shape before recolouring. The recolouring only
        // touches brushes, so it does not undo the transform.
        icon.ApplyTransform(MapIconUtil.ImageOffset(iconDefinition.Shape));
        icon.ApplyFill(HexToBrush(iconDefinition.ImageColour.Hex, Brushes.White));
        svg.Children.Add(icon);
    }

    private static void LoadAlertModifier(DrawingGroup svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.AlertModifier)
        {
            DrawingGroup? outerLayer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.AlertModifierOuterPath());
            DrawingGroup? innerLayer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.AlertModifierInnerPath());
            innerLayer.ApplyFill(HexToBrush(iconDefinition.AlertModifierColour.Hex, Brushes.Red));
            svg.Children.Add(outerLayer);
            svg.Children.Add(innerLayer);
        }
    }

    private static void LoadVoiceModifier(DrawingGroup svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.VoiceModifier)
        {
            DrawingGroup? layer = GenerateCoreMappingDrawingGroupFromPath(MapIconUtil.VoiceModifierPath());
            svg.Children.Add(layer);
        }
    }

    private static void ApplyTransform(this DrawingGroup? drawingGroup, int offset)
    {
        if (drawingGroup == null)
        {
            return;
        }

        TransformGroup transformGroup = new();
        // Scale by 13/6 around (0.5, 0.5), then translate; a TransformGroup applies its children
        // in order. For example, point (0, 0) becomes 0.5 - 0.5 * 13/6 ≈ -0.583 and is then moved
        // by 39, giving about (38.42, 38.42 + offset).
        transformGroup.Children.Add(new ScaleTransform(13 / 6D, 13 / 6D, 0.5, 0.5));
        transformGroup.Children.Add(new TranslateTransform(39, 39 + offset));
        drawingGroup.Transform = transformGroup;
    }

    /// <summary>
    /// Walks the tree depth first and sets the Brush of every GeometryDrawing at any depth. Image,
    /// glyph and video drawings are left unchanged.
    /// </summary>
    private static void ApplyFill(this DrawingGroup? drawingGroup, Brush fill)
    {
        if (drawingGroup == null)
        {
            return;
        }

        foreach (Drawing? drawing in drawingGroup.Children)
        {
            if (drawing is DrawingGroup innerDrawingGroup)
            {
                innerDrawingGroup.ApplyFill(fill);
            }
            if (drawing is GeometryDrawing geometryDrawing)
            {
                geometryDrawing.Brush = fill;
            }
        }
    }

    private static void ApplyPenFill(this DrawingGroup? drawingGroup, Brush fill, int? borderThickness = null)
    {
        if (drawingGroup == null)
        {
            return;
        }

        foreach (Drawing? drawing in drawingGroup.Children)
        {
            if (drawing is DrawingGroup innerDrawingGroup)
            {
                innerDrawingGroup.ApplyPenFill(fill, borderThickness);
            }
            if (drawing is GeometryDrawing geometryDrawing)
            {
                // A pen that already exists keeps its thickness, and only its brush is replaced. A
                // new pen takes borderThickness, or 0 when that is null.
                if (geometryDrawing.Pen == null)
                {
                    geometryDrawing.Pen = new Pen(fill, borderThickness ?? 0);
                }
                else
                {
                    geometryDrawing.Pen.Brush = fill;
                }
            }
        }
    }

    /// <summary>
    /// Tries ImagePath(iconName) first, then logs a warning and tries ImagePath(fallbackName). Both
    /// are looked up in the UI views assembly. Null is still possible if the fallback is also
    /// missing.
    /// </summary>
    private static DrawingGroup? GenerateIconDrawingGroupFromName(string iconName, string fallbackName = UtilQuestion, ILogger? logger = null)
    {
        DrawingGroup? drawingGroup = ResourceHelper.GenerateDrawingGroup(MapIconUtil.ImagePath(iconName), UiViewsLayerName, logger);
        if (drawingGroup == null)
        {
            logger?.LogWarning("Using fallback icon: {name}.", fallbackName);
            drawingGroup = ResourceHelper.GenerateDrawingGroup(MapIconUtil.ImagePath(fallbackName), UiViewsLayerName, logger);
        }
        return drawingGroup;
    }

    private static DrawingGroup? GenerateCoreMappingDrawingGroupFromPath(string path)
    {
        return ResourceHelper.GenerateDrawingGroup(path, CoreMappingViewsLayerName, null);
    }

    /// <summary>
    /// A null input returns null. Any exception while parsing is written to the console and also
    /// yields null, so callers must handle a missing drawing.
    /// </summary>
    public static DrawingGroup? GenerateDrawingGroupFromSvg(string svg)
    {
        DrawingGroup? drawingGroup = null;

        try
        {
            if (svg != null)
            {
                using FileSvgReader reader = new(s_settings, false);
                using TextReader sr = new StringReader(svg);

                drawingGroup = reader.Read(sr);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return drawingGroup;
    }

    /// <summary>
    /// ColorConverter accepts forms such as "#RRGGBB", "#AARRGGBB" or a named colour. For example,
    /// "#FF0000" gives a red brush. Blank text returns the fallback, and text that cannot be parsed
    /// throws, is printed, and also returns the fallback.
    /// </summary>
    private static Brush HexToBrush(string hex, Brush fallback)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(hex))
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return fallback;
    }
}
