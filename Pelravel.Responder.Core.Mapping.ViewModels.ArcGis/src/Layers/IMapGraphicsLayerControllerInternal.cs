/*
 * Extends the graphics layer controller with an icon cache, an overlay for selected graphics and a
 * method that raises a selection change. It is also a child controller of the map controller.
 */
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public interface IMapGraphicsLayerControllerInternal : IMapGraphicsLayerController, IBaseChildControllerInternal
{
    IMapControlIconCacheInternal IconCache { get; }

    GraphicsOverlay SelectionOverlay { get; }

    void RaiseSelectionChange();
}
