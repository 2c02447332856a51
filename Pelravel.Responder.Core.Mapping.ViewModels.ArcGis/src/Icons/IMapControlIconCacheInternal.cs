/*
 * Returns the Esri symbol to draw for a given map graphic.
 */
using Esri.ArcGISRuntime.Symbology;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons;

public interface IMapControlIconCacheInternal
{
    Symbol GetIcon(IMapGraphicInternal mapItem);
}
