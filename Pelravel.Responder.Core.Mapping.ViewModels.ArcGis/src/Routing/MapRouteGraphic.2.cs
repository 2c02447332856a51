using System.Drawing;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
    public class MapRouteGraphic : Graphic
    {
        private readonly SimpleLineSymbol? _routeLineStrokeBottom;
        private readonly SimpleLineSymbol? _routeLineStroke;
        private readonly SimpleLineSymbol _routeLineFill;
     
        private Color _stroke;
        private Color _fill;

        public MapRouteGraphic(Color fillColor, Color strokeColor, int width, int strokeWidth = 0)
        {
            _fill = fillColor;
            _stroke = strokeColor;
            
            _routeLineFill = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, fillColor, width);

            // A zero or negative stroke width means no outline symbols are created, and the
            // graphic uses the plain fill line.
            if (strokeWidth > 0)
            {
                // The bottom line is painted in the fill color under the stroke line, so wherever
                // the stroke color is partly transparent the fill color shows through.
                _routeLineStrokeBottom = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, fillColor, width + (2 * strokeWidth));
                _routeLineStroke = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, strokeColor, width + (2 * strokeWidth));
                Symbol = new CompositeSymbol(new []{_routeLineStrokeBottom, _routeLineStroke, _routeLineFill});
            }
            else
            {
                Symbol = _routeLineFill;
            }
        }
        
        public Color Stroke
        {
            get => _stroke;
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
            get => _fill;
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
            // Without an outline the new stroke color is only stored and has no visible effect.
            if (_routeLineStroke != null)
            {
                _routeLineStroke.Color = _stroke;
            }
        }

        private void OnFillChanged()
        {
            _routeLineFill.Color = _fill;
            // Keeps the bottom outline layer matching the fill color.
            if (_routeLineStrokeBottom != null)
            {
                _routeLineStrokeBottom.Color = _fill;
            }
        }
    }
}
