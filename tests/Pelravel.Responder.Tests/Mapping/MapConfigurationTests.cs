/*
 * Starts a mapping host whose map configuration service answers from queued replies, and checks
 * what the basemap and layer services make of its JSON. Each queued reply answers one request,
 * with the body chosen by request path. The tests therefore queue one reply per expected request:
 * two at start and one per refresh.
 */
using System.Net;
using System.Text;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// The agency's basemaps and layers, read from the map configuration service with the session.
/// </summary>
public class MapConfigurationTests
{
    /// <summary>
    /// The third basemap, drawn from a BingMap layer, is expected to be unsupported; the other two
    /// are supported.
    /// </summary>
    private const string BasemapsJson = """
        [
          { "name": "Streets", "esriId": "streets-id", "thumbnailUrl": "https://maps.test/streets.png" },
          { "name": "County tiles", "layers": [ { "type": "TileServer", "url": "https://tiles.test/{z}/{x}/{y}" } ] },
          { "name": "Aerial", "layers": [ { "type": "BingMap" } ] }
        ]
        """;

    /// <summary>
    /// Layers are expected back in listed order, not by their order field. The Token-authenticated
    /// feature layer, the WMTS layer with a proxy and the WMS layer are expected to be unsupported.
    /// </summary>
    private const string LayersJson = """
        [
          { "type": "FeatureLayer", "id": "hydrants", "name": "Hydrants", "order": 2, "url": "https://maps.test/hydrants" },
          { "type": "FeatureLayer", "id": "beats", "name": "Beats", "order": 1, "url": "https://maps.test/beats",
            "authenticationOptions": { "authenticationType": "Token" } },
          { "type": "WmtsLayer", "id": "imagery", "name": "Imagery", "order": 3, "activeLayer": "aerial", "proxy": "https://proxy.test" },
          { "type": "WmtsLayer", "id": "relief", "name": "Relief", "order": 4, "activeLayer": "relief" },
          { "type": "WmsLayer", "id": "weather", "name": "Weather", "order": 5 }
        ]
        """;

    [Fact]
    public async Task TheBasemapService_OffersTheAgencysBasemapsAndLayers_FromTheConfigService()
    {
        await using var host = new MappingTestHost();
        // One reply for the basemap request and one for the layers request at start.
        host.ConfigService.Reply(Answer(HttpStatusCode.OK)).Reply(Answer(HttpStatusCode.OK));

        await host.StartAsync();

        var basemaps = host.Get<IBasemapService>().GetBasemaps().ToList();
        Assert.Equal([("Streets", true), ("County tiles", true), ("Aerial", false)],
            basemaps.Select(x => (x.DisplayName, x.IsSupported)));
        Assert.Equal(("streets-id", "https://maps.test/streets.png"), (basemaps[0].EsriId, basemaps[0].ThumbnailUrl));
        Assert.Equal("https://tiles.test/{z}/{x}/{y}", Assert.IsAssignableFrom<IOnlineBasemap>(basemaps[1]).FullDto.Layers.Single().Url);

        var layers = host.Get<IMapLayersService>();
        Assert.Equal(MapLayersServiceState.Initialized, layers.State);
        Assert.Equal([("hydrants", true), ("beats", false), ("imagery", false), ("relief", true), ("weather", false)],
            layers.Layers.Select(x => (x.Id, x.IsSupported)));
        // A layer's label is expected as its name followed by the DTO type name in brackets.
        Assert.Equal("Relief (WmtsLayerDto)", layers.Layers.Single(x => x.Id == "relief").Label);
        // Every request is expected to carry the session's map token as a bearer header.
        Assert.All(host.ConfigService.Received, x => Assert.Equal("Bearer map-token", x.Authorization));
    }

    [Fact]
    public async Task WithTheLayersFeatureOff_NothingIsAskedAndTheLayersStayUninitialized()
    {
        await using var host = new MappingTestHost { LayersEnabled = false };

        await host.StartAsync();

        // Both loads are expected to follow the layers switch: no request is sent, and no basemaps
        // are offered either.
        Assert.Empty(host.ConfigService.Received);
        Assert.Empty(host.Get<IBasemapService>().GetBasemaps());
        Assert.Equal(MapLayersServiceState.NotInitialized, host.Get<IMapLayersService>().State);
    }

    [Fact]
    public async Task AFailedLoad_LeavesNoLayers_AndARequestedRefreshLoadsThemAgain()
    {
        await using var host = new MappingTestHost();
        host.ConfigService.Reply(Answer(HttpStatusCode.NotFound)).Reply(Answer(HttpStatusCode.NotFound));
        await host.StartAsync();
        var layers = host.Get<IMapLayersService>();
        // A failed load still ends in Initialized, only with an empty layer list.
        Assert.Equal(MapLayersServiceState.Initialized, layers.State);
        Assert.Empty(layers.Layers);

        var states = new List<MapLayersServiceState>();
        // Continuations run asynchronously so the awaiting test does not resume inside the
        // StateChanged handler.
        var refreshed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        layers.StateChanged += (_, state) =>
        {
            states.Add(state);
            if (state == MapLayersServiceState.Initialized)
                refreshed.TrySetResult(true);
        };
        // The reply is queued before the refresh is asked for, so the request finds it waiting.
        host.ConfigService.Reply(Answer(HttpStatusCode.OK));
        layers.RequestLayersRefresh();
        await MappingTestHost.WithinAsync(refreshed.Task);

        Assert.Equal([MapLayersServiceState.Updating, MapLayersServiceState.Initialized], states);
        Assert.Equal(5, layers.Layers.Count);

        // A refresh that fails keeps the layers already loaded.
        refreshed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        host.ConfigService.Reply(Answer(HttpStatusCode.NotFound));
        layers.RequestLayersRefresh();
        // A failed refresh is expected to raise Initialized again, which is what ends this wait.
        await MappingTestHost.WithinAsync(refreshed.Task);
        Assert.Equal(5, layers.Layers.Count);
    }

    /// <summary>
    /// The body is picked by path: anything not ending in /basemaps/user gets the layers JSON. The
    /// status is set separately, so a 404 still carries a body.
    /// </summary>
    private static Func<HttpRequestMessage, HttpResponseMessage> Answer(HttpStatusCode status) => request =>
        new HttpResponseMessage(status)
        {
            Content = new StringContent(request.RequestUri!.AbsolutePath.EndsWith("/basemaps/user") ? BasemapsJson : LayersJson,
                Encoding.UTF8, "application/json")
        };
}
