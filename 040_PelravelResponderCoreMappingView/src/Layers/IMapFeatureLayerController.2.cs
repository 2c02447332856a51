using Pelravel.Responder.Core.Mapping.Services.Layers;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public interface IMapFeatureLayerController
    {
        void ShowLayers(IList<IMapLayer> layers);
        IEnumerable<IMapLayer> SelectedLayers { get; }
        IMapFeatureLayerAction FeatureLayerAction { get; }
    }
}
