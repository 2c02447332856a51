/*
 * Exposes the feature layer action, the layers currently chosen, a call that shows a given list,
 * and the command that the map's layer control runs.
 */
using System.Windows.Input;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapFeatureLayerController
{
    IMapFeatureLayerAction FeatureLayerAction { get; }

    IEnumerable<IMapLayer> SelectedLayers { get; }

    void ShowLayers(IList<IMapLayer> layers);

    ICommand ControlLayersCommand { get; set; }
}
