/*
 * Turns map icon definitions into bitmaps and PNG bytes by rendering the DrawingGroups from
 * MapIconDrawingGroupProducer onto a RenderTargetBitmap. Pipeline icons are drawn on a fixed
 * 128-pixel-wide canvas, stacking the highlight, the selected tail and the icon, with an optional
 * drop shadow. Cobalt icons are scaled to fit a requested size. ToByteArray picks the path by
 * runtime type and PNG-encodes the bitmap that results.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;

public static class MapIconImageSourceProducer
{
    /// <summary>
    /// Canvas width and base height in pixels for pipeline icons. A selected icon is taller by
    /// IconTailLength, 128 + 24 = 152, so there is room for the tail.
    /// </summary>
    private const int IconBaseLength = 128;
    private const int IconTailLength = 24;

    /// <summary>
    /// Size applies only to cobalt definitions, and isSelected only to pipeline ones. Any other
    /// implementation throws ArgumentException.
    /// </summary>
    public static byte[] ToByteArray(this IMapIconDefinition iconDefinition, Size size, bool isSelected = false, ILogger? logger = null)
    {
        return iconDefinition switch
        {
            PipelineMapIconDefinition pipelineMapIconDefinition => pipelineMapIconDefinition.PipelineDefinitionToByteArray(isSelected),
            CobaltMapIconDefinition cobaltMapIconDefinition => cobaltMapIconDefinition.CobaltDefinitionToByteArray(size),
            _ => throw new ArgumentException("Unsupported IMapIconDefinition"),
        };
    }

    /// <summary>
    /// Encodes a single PNG frame into memory and returns a copy of the buffer.
    /// </summary>
    public static byte[] CobaltDefinitionToByteArray(this CobaltMapIconDefinition cobaltMapIconDefinition, Size size, ILogger? logger = null)
    {
        RenderTargetBitmap? resultBitmap = RenderSimpleDrawing(cobaltMapIconDefinition.ToDrawingGroup(), size);
        PngBitmapEncoder pngBitmapEncoder = new();
        pngBitmapEncoder.Frames.Add(BitmapFrame.Create(resultBitmap));

        using MemoryStream ms = new();
        pngBitmapEncoder.Save(ms);
        return ms.ToArray();
    }

    public static byte[] PipelineDefinitionToByteArray(this PipelineMapIconDefinition iconDefinition, bool isSelected = false, ILogger? logger = null)
    {
        ImageSource resultBitmap = iconDefinition.ToImage(isSelected);
        PngBitmapEncoder pngBitmapEncoder = new();
        // The cast holds because ToImage returns the RenderTargetBitmap built by RenderDrawing.
        pngBitmapEncoder.Frames.Add(BitmapFrame.Create((RenderTargetBitmap)resultBitmap));

        using MemoryStream ms = new();
        pngBitmapEncoder.Save(ms);
        return ms.ToArray();
    }

    public static ImageSource ToImage(this PipelineMapIconDefinition iconDefinition, bool isSelected = false, bool applyDropShadow = true, ILogger? logger = null)
    {
        DrawingGroup iconGroup = iconDefinition.ToDrawingGroup();
        DrawingGroup? highlightGroup = iconDefinition.ToHighlightDrawingGroup();
        // The tail group is built only when the icon is selected. Passing it to RenderDrawing also
        // makes the canvas taller.
        DrawingGroup? selectedGroup = isSelected ? MapIconDrawingGroupProducer.SelectedTailDrawingGroup() : null;
        return RenderDrawing(iconGroup, highlightGroup, selectedGroup, applyDropShadow);
    }

    public static ImageSource ToImageUsingSvgComposition(this PipelineMapIconDefinition iconDefinition)
    {
        // Builds the same icon by composing SVG text and parsing it again, instead of stacking
        // DrawingGroups. No highlight or selected groups are passed, so only the base height is
        // used, and the drop shadow stays on by default.
        return RenderDrawing(MapIconDrawingGroupProducer.GenerateDrawingGroupFromSvg(MapIconSvgProducer.ToSvg(iconDefinition)));
    }

    /// <summary>
    /// Render drawing groups to image source.
    /// </summary>
    private static RenderTargetBitmap? RenderDrawing(DrawingGroup? image, DrawingGroup? highlight = null, DrawingGroup? selected = null, bool applyDropShadow = true)
    {
        // Selected icon has extra tail length.
        var height = selected != null ? IconBaseLength + IconTailLength : IconBaseLength;
        // Each part is drawn at its own Bounds, so the coordinates from the SVG resources keep
        // their place on this fixed canvas.
        RenderTargetBitmap resultBitmap = new(IconBaseLength, height, MapIconUtil.DefaultRenderDpi, MapIconUtil.DefaultRenderDpi, PixelFormats.Default);
        DrawingVisual drawingVisual = new();
        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
        {
            if (highlight != null)
            {
                // Draw highlight first.
                drawingContext.DrawImage(new DrawingImage(highlight), highlight.Bounds);
            }

            if (selected != null)
            {
                // Draw selected second.
                Rect r = selected.Bounds;
                // Moves the tail down by SelectedOffset while keeping its size, so it shows in the
                // extra space below the base.
                r.Y = r.Top + MapIconUtil.SelectedOffset;
                drawingContext.DrawImage(new DrawingImage(selected), r);
            }

            // Draw icon last - on top of selected or as is.
            drawingContext.DrawImage(new DrawingImage(image), image.Bounds);
            // The context is closed before the effect is set and the visual is rendered. Render
            // then captures the finished content together with its shadow.
            drawingContext.Close();

            if (applyDropShadow)
            {
                drawingVisual.Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    ShadowDepth = 3,
                    BlurRadius = 6,        // Gaussian blur radius
                    Opacity = 0.6,          // 0..1
                    Color = (Color)ColorConverter.ConvertFromString(MapIconUtil.DropShadowColor)
                };
            }

            resultBitmap.Render(drawingVisual);
            resultBitmap.Freeze();
            return resultBitmap;
        }
    }

    private static RenderTargetBitmap? RenderSimpleDrawing(DrawingGroup image, Size size)
    {
        // Adds the left and top margins again on the far side, so the bitmap keeps the drawing's
        // offset symmetric. For example, Bounds X=4 and Width=24 give 32.
        double imageDrawingHeight = image.Bounds.Height + 2 * image.Bounds.Y;
        double imageDrawingWidth = image.Bounds.Width + 2 * image.Bounds.X;
        // Uses the smaller ratio so the aspect ratio is kept. For example, a 48x64 target and a
        // 32x40 drawing give min(1.5, 1.6) = 1.5 and a 48x60 bitmap; the casts truncate any
        // fractions.
        double factor = Math.Min(size.Width / imageDrawingWidth, size.Height / imageDrawingHeight); ;

        RenderTargetBitmap resultBitmap = new((int)(imageDrawingWidth * factor), (int)(imageDrawingHeight * factor), MapIconUtil.DefaultRenderDpi, MapIconUtil.DefaultRenderDpi, PixelFormats.Default);
        DrawingVisual drawingVisual = new();
        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
        {
            // Scale drawing group
            drawingContext.PushTransform(new ScaleTransform(factor, factor));
            drawingContext.DrawDrawing(image);
            drawingContext.Close();

            resultBitmap.Render(drawingVisual);
            resultBitmap.Freeze();
            return resultBitmap;
        }
    }
}
