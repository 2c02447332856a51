/*
 * The feature layer controller as the map controller creates and destroys it: a child controller
 * that receives the internal map controller.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

/// <summary>
/// Extension of <see cref="IMapFeatureLayerController"/>.
/// </summary>
public interface IMapFeatureLayerControllerInternal : IMapFeatureLayerController, IBaseChildControllerInternal
{
}
