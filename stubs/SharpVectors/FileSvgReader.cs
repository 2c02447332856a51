/*
 * Stand-in for SharpVectors (SVG rendering for WPF), which no package serves here: a plain reader
 * that turns the shapes of an SVG document (path, rect, circle, nested g) into a WPF DrawingGroup
 * with their fill and stroke colours. Text, gradients, styles and transforms are not drawn.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using SharpVectors.Renderers.Wpf;

namespace SharpVectors.Converters;

/// <summary>
/// A rect with only rx gets ry 0 here, so its corners stay square, where SVG takes a missing ry
/// from rx; any missing number counts as 0.
/// </summary>
public sealed class FileSvgReader : IDisposable
{
    public FileSvgReader(WpfDrawingSettings settings)
        : this(settings, false)
    {
    }

    public FileSvgReader(WpfDrawingSettings settings, bool ignored)
    {
        Settings = settings;
    }

    public WpfDrawingSettings Settings { get; }

    public DrawingGroup Read(TextReader reader)
    {
        var drawing = new DrawingGroup();
        AddChildren(drawing, XDocument.Load(reader).Root!, "black", null);
        return drawing;
    }

    public void Dispose()
    {
    }

    private static void AddChildren(DrawingGroup group, XElement element, string fill, string? stroke)
    {
        foreach (var child in element.Elements())
        {
            var childFill = (string?)child.Attribute("fill") ?? fill;
            var childStroke = (string?)child.Attribute("stroke") ?? stroke;
            var geometry = ToGeometry(child);

            if (child.Name.LocalName == "g")
            {
                var inner = new DrawingGroup();
                AddChildren(inner, child, childFill, childStroke);
                group.Children.Add(inner);
            }
            else if (geometry != null)
            {
                var width = double.TryParse((string?)child.Attribute("stroke-width"), System.Globalization.CultureInfo.InvariantCulture, out var w) ? w : 1;
                var pen = ToBrush(childStroke) is { } strokeBrush ? new Pen(strokeBrush, width) : null;
                group.Children.Add(new GeometryDrawing(ToBrush(childFill), pen, geometry));
            }
        }
    }

    private static Geometry? ToGeometry(XElement element)
    {
        double Number(string name) => double.TryParse((string?)element.Attribute(name), System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : 0;

        return element.Name.LocalName switch
        {
            "path" when element.Attribute("d") is { } d => Geometry.Parse(d.Value),
            "rect" => new RectangleGeometry(new Rect(Number("x"), Number("y"), Number("width"), Number("height")), Number("rx"), Number("ry")),
            "circle" => new EllipseGeometry(new Point(Number("cx"), Number("cy")), Number("r"), Number("r")),
            _ => null,
        };
    }

    private static Brush? ToBrush(string? colour)
    {
        if (string.IsNullOrWhiteSpace(colour) || colour == "none")
        {
            return null;
        }

        return ColorConverter.ConvertFromString(colour) is Color color ? new SolidColorBrush(color) : null;
    }
}
