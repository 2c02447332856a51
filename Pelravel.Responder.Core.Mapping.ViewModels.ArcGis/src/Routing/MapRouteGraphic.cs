/*
 * Draws a route line as a Graphic whose symbol is either a single fill line or, when a stroke
 * width is given, three stacked lines that give an outlined look. In the composite, a wide
 * fill-coloured line lies under a stroke-coloured line of the same width, and the narrower fill
 * line sits on top, so the outline shows strokeWidth on each side. Setting Stroke or Fill
 * recolours the held symbols in place.
 */
using System.Drawing;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
    public class MapRouteGraphic : Graphic
    {
        private readonly SimpleLineSymbol _routeLineStrokeBottom;
        private readonly SimpleLineSymbol _routeLineStroke;
        private readonly SimpleLineSymbol _routeLineFill;

        private Color _stroke;
        private Color _fill;

        public MapRouteGraphic(Color fillColor, Color strokeColor, int width, int strokeWidth = 0)
        {
            _fill = fillColor;
            _stroke = strokeColor;

            _routeLineFill = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, fillColor, width);

            if (strokeWidth >0)
            {
                _routeLineStrokeBottom = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, fillColor, width + (2 * strokeWidth));
                _routeLineStroke = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, strokeColor, width + (2 * strokeWidth));

                Symbol = new CompositeSymbol(new[] { _routeLineStrokeBottom, _routeLineStroke, _routeLineFill });
            }
            else
            {
                // Without a stroke, both outline symbols stay null, which OnStrokeChanged and
                // OnFillChanged check.
                Symbol = _routeLineFill;
            }
        }

        public Color Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                if (!Equals(_stroke, value))
                {
                    _stroke = value;

                    OnStrokeChanged();
                }
            }
        }

        public Color Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                if (!Equals(_fill, value))
                {
                    _fill = value;

                    OnFillChanged();
                }
            }
        }

        private void OnStrokeChanged()
        {
            if (_routeLineStroke != null)
            {
                // When there is no outline, a new stroke colour is only stored.
                _routeLineStroke.Color = _stroke;
            }
        }
        
        private void OnFillChanged()
        {
            _routeLineFill.Color = _fill;

            if (_routeLineStrokeBottom != null)
            {
                // The bottom outline line shares the fill colour, so it is kept in step with the
                // fill.
                _routeLineStrokeBottom.Color = _fill;
            }
        }
    }
}
