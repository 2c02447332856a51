/*
 * Decides whether route planning can be offered: the agency spec must list a routing source, and
 * then either one is a routing service or the loaded offline map has a transportation network.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Internal.Offline;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Services.Permissions;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Permissions;

public class MappingPermissions(
    ISpecService specService,
    IOfflineMapManager offlineMapManager
) : IMappingPermissions
{
    public bool IsMapRoutingAvailable()
    {
        var sources = specService.AvailableSpec.Gis.Routing.Sources;
        // With no routing sources this returns false, even when the offline map carries a network
        // dataset.
        if (sources.Count <= 0) return false;

        var hasRoutingService = sources.Any(x => x.Type == RoutingSourceType.ArcGisOnline);

        return hasRoutingService || offlineMapManager.HasValidMapForRouting();
    }
}
