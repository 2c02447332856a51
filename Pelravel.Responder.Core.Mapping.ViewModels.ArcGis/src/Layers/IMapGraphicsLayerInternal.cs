/*
 * A graphics layer that can be destroyed and that exposes the internal graphics layer controller
 * it belongs to.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public interface IMapGraphicsLayerInternal : IMapGraphicsLayer, IDestructible
{
    IMapGraphicsLayerControllerInternal ControllerInternal { get; }
}
