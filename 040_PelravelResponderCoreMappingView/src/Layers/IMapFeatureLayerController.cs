/*
 * Exposes the feature layer action, the layers currently chosen, and a call that shows a given
 * list.
 */
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapFeatureLayerController
{
    IMapFeatureLayerAction FeatureLayerAction { get; }

    IEnumerable<IMapLayer> SelectedLayers { get; }

    void ShowLayers(IList<IMapLayer> layers);
}
