using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Actions;

/// <summary> Manages the actions for maps. </summary>
public interface IMapActionController
{
    /// <summary> The actions to be shown at based on the current document map </summary>
    ObservableCollection<MapActionViewModel> Actions { get; }

    /// <summary> Returns true if there are actions to show </summary>
    bool HasActions { get; }
}
