/*
 * Wraps rendered map icons and labels as ArcGIS Runtime symbols. Icons become PictureMarkerSymbols
 * from PNG bytes, and labels become black haloed TextSymbols. Both methods print and log any
 * failure and return null.
 */
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using System;
using System.Windows;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;

public static class MapIconSymbolProducer
{
    public static Symbol? ToIconSymbol(this IMapIconDefinition iconDefinition, bool isSelected, Size size, double offsetX = 0, double offsetY = 0, ILogger? logger = null)
    {
        try
        {
            // Renders the PNG through ToByteArray and shows it at the requested size and offsets
            // in device-independent units.
            return new PictureMarkerSymbol(new RuntimeImage(iconDefinition.ToByteArray(size, isSelected)))
            {
                Width = size.Width,
                Height = size.Height,
                OffsetX = offsetX,
                OffsetY = offsetY,
            };
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            logger?.LogError(ex, "Error converting icon to symbol.");
        }

        return null;
    }

    public static Symbol? CreateTextSymbol(string label, double offsetY, ILogger? logger = null)
    {
        try
        {
            // A null or empty label returns null rather than an empty text symbol.
            if (!string.IsNullOrEmpty(label))
            {
                // Assign offset up (both marker and text) to account for tail on base only pins.
                return new TextSymbol(label, System.Drawing.Color.Black, 16,
                    Esri.ArcGISRuntime.Symbology.HorizontalAlignment.Left, Esri.ArcGISRuntime.Symbology.VerticalAlignment.Baseline)
                {
                    OffsetY = offsetY,
                    HaloColor = System.Drawing.Color.White,
                    HaloWidth = 3
                };
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            logger?.LogError(ex, "Error converting text to symbol.");
        }

        return null;
    }
}
