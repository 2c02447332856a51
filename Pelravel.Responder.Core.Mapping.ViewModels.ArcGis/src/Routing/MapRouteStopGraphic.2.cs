using System.Drawing;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// The map route stop graphic
/// </summary>
public class MapRouteStopGraphic : Graphic
{
    private readonly SimpleLineSymbol _stopStroke;
    private readonly SimpleMarkerSymbol _stopFill;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fillColor"></param>
    /// <param name="strokeColor"></param>
    /// <param name="size"></param>
    /// <param name="strokeSize"></param>
    public MapRouteStopGraphic
    (
        Color fillColor,
        Color strokeColor,
        int size,
        int strokeSize
    )
    {
        _stopStroke = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, strokeColor, strokeSize);
        _stopFill = new SimpleMarkerSymbol(SimpleMarkerSymbolStyle.Circle, fillColor, size)
        {
            Outline = _stopStroke
        };

        Symbol = _stopFill;
    }

    /// <summary>
    /// Stroke color
    /// </summary>
    public Color Stroke
    {
        get => _stopStroke.Color;
        set => _stopStroke.Color = value;
    }

    /// <summary>
    /// Fill color
    /// </summary>
    public Color Fill
    {
        get => _stopFill.Color;
        set => _stopFill.Color = value;
    }
}
