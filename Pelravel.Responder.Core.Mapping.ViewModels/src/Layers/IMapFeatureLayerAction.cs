/*
 * The state and command of the user action that chooses which feature layers to show.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapFeatureLayerAction
{
    bool IsAvailable { get; }

    bool IsVisible { get; set; }

    ActionCommand SetLayersCommand { get; }
}
