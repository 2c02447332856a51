/*
 * Checks how an offline map is built from an ArcGIS map. Its operational layers become the
 * program's layer wrappers, with labels, an order starting at 1000, group visibility mapped from
 * the group's mode, and copies in place of the original layers and basemap. It also checks when
 * the mapping permissions offer route planning, using a MappingTestHost whose routing sources the
 * test adds one at a time.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Offline;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// Offline maps: the layers and basemap of a map from an offline package, and whether a route can
/// be planned with the routing sources the agency names.
/// </summary>
public class OfflineMapTests
{
    [Fact]
    public async Task AnOfflineMap_OffersCopiesOfItsLayers_WithTheGroupsVisibilityRules()
    {
        // The three layers cover a plain feature layer, an exclusive group with two children, and
        // an empty group whose visibility is inherited.
        var hydrants = new FeatureLayer(new Uri("https://maps.test/hydrants")) { Name = "Hydrants" };
        var zones = new GroupLayer { Name = "Zones", VisibilityMode = GroupVisibilityMode.Exclusive };
        zones.Layers.Add(new FeatureLayer(new Uri("https://maps.test/north")) { Name = "North" });
        zones.Layers.Add(new FeatureLayer(new Uri("https://maps.test/south")) { Name = "South" });
        var roads = new GroupLayer { Name = "Roads", VisibilityMode = GroupVisibilityMode.Inherited };
        var map = new Map(SpatialReferences.Wgs84) { Basemap = new Basemap() };
        map.OperationalLayers.Add(hydrants);
        map.OperationalLayers.Add(zones);
        map.OperationalLayers.Add(roads);

        var offline = await OfflineMap.CreateOfflineMapAsync(map);

        var layers = offline.Layers.ToList();
        // Only the feature layer gains the " (Offline)" suffix; both groups keep their names.
        Assert.Equal(["Hydrants (Offline)", "Zones", "Roads"], layers.Select(x => x.Label));
        // Orders are 1000, 1001 and 1002, which follows the layers' order in the source map.
        Assert.Equal([1000d, 1001d, 1002d], layers.Select(x => x.Order));
        // NotSame proves the offline layer wraps a copy, not the hydrants layer added to the
        // source map.
        Assert.NotSame(hydrants, Assert.IsAssignableFrom<IMapLayerOffline>(layers[0]).ArcGisLayer);
        var group = Assert.IsAssignableFrom<IMapGroupLayer>(layers[1]);
        Assert.Equal(MapGroupVisibility.Exclusive, group.GroupVisibility);
        Assert.Equal(["North", "South"], group.Layers.Select(x => x.Name));
        // An Inherited group comes back as AllVisible.
        Assert.Equal(MapGroupVisibility.AllVisible, Assert.IsAssignableFrom<IMapGroupLayer>(layers[2]).GroupVisibility);
        var basemap = Assert.IsAssignableFrom<IOfflineBasemap>(Assert.Single(offline.Basemaps));
        Assert.Equal(("Default", true), (basemap.DisplayName, basemap.IsSupported));
        // The single basemap is named Default, is supported, and is a copy of the source map's
        // basemap.
        Assert.NotSame(map.Basemap, basemap.Basemap);
    }

    [Fact]
    public async Task RoutePlanning_IsOfferedForAnOnlineSource_NotForAnOfflineOneWithoutALoadedMap()
    {
        await using var host = new MappingTestHost();
        var permissions = host.Get<IMappingPermissions>();
        // This is the host's live Sources list, and the spec reads Gis on each call, so every Add
        // below is seen without rebuilding the host.
        var sources = host.Gis.Routing.Sources;

        Assert.False(permissions.IsMapRoutingAvailable());

        // The host's mobile map package is empty and never loaded, so a package source alone still
        // offers no routing.
        sources.Add(new MobileMapPackageRoutingSource());
        Assert.False(permissions.IsMapRoutingAvailable());

        sources.Add(new ArcGisOnlineRoutingSource());
        Assert.True(permissions.IsMapRoutingAvailable());
    }
}
