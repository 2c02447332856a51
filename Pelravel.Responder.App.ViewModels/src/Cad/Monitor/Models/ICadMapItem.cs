namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

#region

using Core.Mapping.ViewModels.Layers;
using Infrastructure.Util.Filtering;
using Infrastructure.ViewModels.MvvmSupport;

#endregion

/// <summary>
///   An item to show in a map along with all possible detail. Mainly a building block for trees
///   items, such as one unit and one incident.
/// </summary>
public interface ICadMapItem : IMapGraphicViewModel, IDestructible, IFilterable
  {
    /// <returns>all details about this item encapsulated in a tab object.</returns>
    ITabDetail GetDetails();
  }
