/*
 * Name-indexed set of popup dialog regions, with RegionAdded and RegionRemoved events that carry
 * the affected IDialogRegion.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IDialogPopupRegionCollection
{
    event EventHandler<IDialogRegion>? RegionAdded;
    event EventHandler<IDialogRegion>? RegionRemoved;

    IDialogRegion this[string regionName] { get; }

    IDialogRegion AddRegionByName(string regionName);
    void RemoveRegionByName(string regionName);
}
