/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a shape drawn on a
 * graphics overlay with a symbol and attributes. The stand-in holds these and draws nothing.
 */
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.UI;

public class Graphic
{
    public Geometry.Geometry? Geometry { get; set; }

    public Symbol? Symbol { get; set; }

    public IDictionary<string, object?> Attributes { get; } = new Dictionary<string, object?>();

    public bool IsVisible { get; set; } = true;

    public bool IsSelected { get; set; }

    public int ZIndex { get; set; }
}
