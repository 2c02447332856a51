/*
 * A circular marker graphic whose outline is a separate line symbol, so its fill and outline
 * colours can change independently.
 */
using System.Drawing;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
   public class MapRouteStopGraphic : Graphic
   {
      private readonly SimpleLineSymbol _stopStroke;
      private readonly SimpleMarkerSymbol _stopFill;

      public MapRouteStopGraphic(Color fillColor, Color strokeColor, int size, int strokeSize)
      {
         _stopStroke = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, strokeColor, strokeSize);
         _stopFill = new SimpleMarkerSymbol(SimpleMarkerSymbolStyle.Circle, fillColor, size)
         {
            Outline = _stopStroke
         };

         Symbol = _stopFill;
      }

      /// <summary>
      /// Both properties write into the symbols already held by Symbol, so a colour change takes
      /// effect without replacing the symbol.
      /// </summary>
      public Color Stroke
      {
         get
         {
            return _stopStroke.Color;
         }
         set
         {
            _stopStroke.Color = value;
         }
      }

      public Color Fill
      {
         get
         {
            return _stopFill.Color;
         }
         set
         {
            _stopFill.Color = value;
         }
      }
   }
}
