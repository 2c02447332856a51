/*
 * Runs the generated map configuration client against a handler that returns a fixed status and
 * JSON body. One test checks that a layer list is read by its "type" field into specific layer
 * types, with their fields, and that the request goes to the layers path under the base address.
 * The other checks that a 500 reply throws ApiException carrying the status code.
 */
using System.Net;
using System.Text;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Xunit;

namespace Pelravel.Responder.Tests.Mapping;

public class UwmConfigClientTests
{
    /// <summary>
    /// Three layers: a feature layer with every field set, a WMTS layer with an active layer, and a
    /// KML layer that has no specific type.
    /// </summary>
    private const string LayersJson = """
        [
          { "type": "FeatureLayer", "id": "hydrants", "name": "Hydrants", "order": 2, "isVisible": true,
            "url": "https://maps.test/hydrants", "refreshInterval": 5, "labelsVisible": true,
            "fieldMappings": { "ADDR": "Address" },
            "authenticationOptions": { "authenticationType": "Token", "authenticateUsingCCAdminProxy": false } },
          { "type": "WmtsLayer", "id": "imagery", "name": "Imagery", "activeLayer": "aerial" },
          { "type": "KmlLayer", "id": "kml", "name": "Kml" }
        ]
        """;

    [Fact]
    public async Task Layers_AreReadAsTheirOwnSpecificationTypes()
    {
        var handler = new ReplyHandler(HttpStatusCode.OK, LayersJson);
        var client = new UwmConfigClient(new HttpClient(handler) { BaseAddress = new Uri("https://config.test/api/") });

        var layers = (await client.LayersController_getByUserAsync(CancellationToken.None)).Result.ToList();

        // The request URI is the base address followed by layers/user.
        Assert.Equal("https://config.test/api/layers/user", handler.Requested?.RequestUri?.ToString());
        var feature = Assert.IsType<FeatureLayerDto>(layers[0]);
        Assert.Equal(("hydrants", 2d, true, "https://maps.test/hydrants", 5d), (feature.Id, feature.Order, feature.IsVisible, feature.Url, feature.RefreshInterval));
        Assert.Equal("Address", feature.FieldMappings["ADDR"]);
        Assert.Equal(AuthenticationOptionsAuthenticationType.Token, feature.AuthenticationOptions.AuthenticationType);
        Assert.Equal("aerial", Assert.IsType<WmtsLayerDto>(layers[1]).ActiveLayer);
        // GetType equality requires exactly LayerDto, so the KML entry must not be read as any
        // subclass.
        Assert.Equal(typeof(LayerDto), layers[2].GetType());
    }

    [Fact]
    public async Task AnUnexpectedReply_BecomesAnApiException()
    {
        var client = new UwmConfigClient(new HttpClient(new ReplyHandler(HttpStatusCode.InternalServerError, "down"))
        {
            BaseAddress = new Uri("https://config.test/api/")
        });

        // The reply body "down" is not JSON; only the 500 status is checked.
        var error = await Assert.ThrowsAsync<ApiException>(() => client.BasemapsController_getByUserAsync(CancellationToken.None));

        Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);
    }

    /// <summary>
    /// Replies to any request with the same status and a UTF-8 JSON body, keeping the last request
    /// for checks.
    /// </summary>
    private sealed class ReplyHandler(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public HttpRequestMessage? Requested { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requested = request;
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }
}
