using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public interface IMapFeatureLayerAction
    {
        ActionCommand SetLayersCommand { get; }
        bool IsAvailable { get; }
        bool IsVisible { get; set; }
    }
}
