/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: how a graphic is
 * drawn: lines, markers, pictures, text and symbols stacked together. The stand-in holds the
 * settings and draws nothing.
 */
using System.Drawing;
using Esri.ArcGISRuntime.UI;

namespace Esri.ArcGISRuntime.Symbology;

/// <summary>
/// Holds the settings of the symbols used to draw graphics; the line and marker style enums offer
/// only Solid and Circle, while ArcGIS Runtime also offers styles such as dashed and dotted lines
/// and square, cross and diamond markers.
/// </summary>
public abstract class Symbol
{
}

public class SimpleLineSymbol : Symbol
{
    public SimpleLineSymbol(SimpleLineSymbolStyle style, Color color, double width)
    {
        Style = style;
        Color = color;
        Width = width;
    }

    public SimpleLineSymbolStyle Style { get; set; }

    public Color Color { get; set; }

    public double Width { get; set; }
}

public enum SimpleLineSymbolStyle
{
    Solid
}

public abstract class MarkerSymbol : Symbol
{
    public double OffsetX { get; set; }

    public double OffsetY { get; set; }
}

public class SimpleMarkerSymbol : MarkerSymbol
{
    public SimpleMarkerSymbol(SimpleMarkerSymbolStyle style, Color color, double size)
    {
        Style = style;
        Color = color;
        Size = size;
    }

    public SimpleMarkerSymbolStyle Style { get; set; }

    public Color Color { get; set; }

    public double Size { get; set; }

    public SimpleLineSymbol? Outline { get; set; }
}

public enum SimpleMarkerSymbolStyle
{
    Circle
}

public class PictureMarkerSymbol : MarkerSymbol
{
    public PictureMarkerSymbol(RuntimeImage image)
    {
        Image = image;
    }

    public RuntimeImage Image { get; }

    public double Width { get; set; }

    public double Height { get; set; }
}

public class TextSymbol : MarkerSymbol
{
    public TextSymbol()
    {
    }

    public TextSymbol(string text, Color color, double size, HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment)
    {
        Text = text;
        Color = color;
        Size = size;
        HorizontalAlignment = horizontalAlignment;
        VerticalAlignment = verticalAlignment;
    }

    public string? Text { get; set; }

    public Color Color { get; set; }

    public double Size { get; set; }

    public FontWeight FontWeight { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; }

    public VerticalAlignment VerticalAlignment { get; set; }

    public Color HaloColor { get; set; }

    public double HaloWidth { get; set; }
}

public enum FontWeight
{
    Normal,
    Bold
}

public enum HorizontalAlignment
{
    Left,
    Center,
    Right
}

public enum VerticalAlignment
{
    Top,
    Middle,
    Baseline,
    Bottom
}

public class CompositeSymbol : Symbol
{
    public CompositeSymbol(IEnumerable<Symbol> symbols)
    {
        Symbols = symbols.ToList();
    }

    public IList<Symbol> Symbols { get; }
}
