/*
 * Registry of named regions. The Add methods each create and return a plain, option-configured,
 * multi, retaining or dialog-bound region, and RegionAdded and RegionRemoved carry the affected
 * region.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IRegionCollection
{
    event EventHandler<IRegion>? RegionAdded;

    event EventHandler<IRegion>? RegionRemoved;

    IRegion this[string regionName] { get; }

    IEnumerable<IRegion> Regions { get; }

    IRegion AddRegionByName(string regionName);

    IRegion AddRegionByName(string regionName, RegionCreationOptions options);

    IMultiRegion AddMultiRegionByName(string regionName);

    IMultiRegion AddRetainingRegionByName(string regionName);

    INavigatingDialogRegion AddNavigationDialogRegion(string regionName, IDialog parent);

    void RemoveRegionByName(string regionName);

    bool ContainsRegionByName(string regionName);

    /// <summary>
    /// Try pattern: the out region is nullable, so a false result goes with a null region.
    /// </summary>
    bool TryGetRegionByName(string regionName, out IRegion? region);
}
