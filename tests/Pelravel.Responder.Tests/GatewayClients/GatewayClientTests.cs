using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.GatewayClients.Internal.Logging;
using Pelravel.Responder.Core.GatewayClients.Spec;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Xunit;

namespace Pelravel.Responder.Tests.GatewayClients;

/// <summary>
/// The generated gateway clients as the host registers them: each behind its logging wrapper,
/// sending through the standard handlers to the address its owning part configures.
/// </summary>
public class GatewayClientTests
{
    [Theory]
    [InlineData(typeof(ICadClient), typeof(LoggingCadClient))]
    [InlineData(typeof(IRecordsClient), typeof(LoggingRecordsClient))]
    [InlineData(typeof(IEvidenceClient), typeof(LoggingEvidenceClient))]
    [InlineData(typeof(Core.GatewayClients.Generated.Distribution.IDistributionClient), typeof(LoggingDistributionClient))]
    [InlineData(typeof(IDeviceSetupClient), typeof(LoggingDeviceSetupClient))]
    [InlineData(typeof(ISpecClient), typeof(LoggingSpecClient))]
    public async Task Client_IsMadeByItsFactory_BehindItsLoggingWrapper(Type clientType, Type wrapperType)
    {
        await using var host = new GatewayClientsTestHost();
        var factory = host.Services.GetRequiredService(typeof(IFactory<>).MakeGenericType(clientType));

        var client = factory.GetType().GetMethod("Create")!.Invoke(factory, null);

        Assert.IsType(wrapperType, client);
    }

    [Fact]
    public async Task CadOperation_SendsItsMethodPathHeadersAndBody_AndReadsTheReply()
    {
        await using var host = new GatewayClientsTestHost(typeof(ICadClient));
        host.Gateway.Reply(HttpStatusCode.Accepted, "{\"correlationId\":\"c-1\"}");
        var client = await host.StartAsync<ICadClient>();
        var subject = new Subject { RoleKey = ["witness"], Person = new Person { FirstName = "Ann" } };

        var response = await client.AddSubjectAsync("customer-1", "session-1", "incident 1", "d-1", subject);

        var (request, body) = host.Gateway.Received.Single();
        Assert.Equal(HttpMethod.Post, request.Method);
        // The space in "incident 1" is escaped as %20 in the path; token-1 comes from the host's
        // token source.
        Assert.Equal("https://gateway.test/v1/incidents/incident%201/dispatches/d-1/subjects", request.RequestUri!.AbsoluteUri);
        Assert.Equal("customer-1", request.Headers.GetValues("Customer-ID").Single());
        Assert.Equal("session-1", request.Headers.GetValues("sessionId").Single());
        Assert.Equal("Bearer token-1", request.Headers.Authorization!.ToString());
        // The body is serialized in camel case, so Person.FirstName is read back as
        // person.firstName.
        Assert.Equal("Ann", JObject.Parse(body!)["person"]!["firstName"]);
        Assert.Equal(202, response.StatusCode);
        Assert.Equal("c-1", response.Result.CorrelationId);
    }

    [Fact]
    public async Task CadErrorStatuses_BecomeTheExceptionsTheOperationsName()
    {
        await using var host = new GatewayClientsTestHost(typeof(ICadClient));
        // Three replies, used by the three calls in order: 400 with an ApiError body, 304 with an
        // empty body, then 404 with plain text.
        host.Gateway
            .Reply(HttpStatusCode.BadRequest, "{\"errorCode\":\"ArgumentError\",\"message\":\"no such unit\"}")
            .Reply(HttpStatusCode.NotModified)
            .Reply(HttpStatusCode.NotFound, "gone");
        var client = await host.StartAsync<ICadClient>();

        // Only the 400 reply becomes an ApiException carrying the parsed body; the 304 and the 404
        // come back as plain ApiException.
        var refused = await Assert.ThrowsAsync<ApiException<ApiError>>(() =>
            client.UpdateUnitStatusAsync("customer-1", "session-1", "unit-1", new UnitStatusUpdate { StatusKey = "AV" }));
        var unchanged = await Assert.ThrowsAsync<ApiException>(() =>
            client.GetMultiDispatchIncidentAsync("customer-1", "session-1", "\"etag-1\"", "incident-1"));
        var missing = await Assert.ThrowsAsync<ApiException>(() =>
            client.GetSingleDispatchIncidentAsync("customer-1", "session-1", null!, "incident-1", "d-1"));

        Assert.Equal(ApiErrorErrorCode.ArgumentError, refused.Result.ErrorCode);
        Assert.Equal("no such unit", refused.Result.Message);
        Assert.Equal(HttpStatusCode.NotModified, unchanged.StatusCode);
        // Received[1] is the second request, the conditional read, which sends the given ETag as
        // If-None-Match.
        Assert.Equal("\"etag-1\"", host.Gateway.Received[1].Request.Headers.IfNoneMatch.Single().ToString());
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        // The raw text of the 404 body stays available as Response.
        Assert.Equal("gone", missing.Response);
    }

    [Fact]
    public async Task DeviceSetupRefusal_CarriesTheAgenciesTheUserMayUse()
    {
        await using var host = new GatewayClientsTestHost(typeof(IDeviceSetupClient));
        host.Gateway.Reply(HttpStatusCode.Forbidden, "{\"allowedAgencies\":[{\"id\":\"a-1\",\"name\":\"North\",\"archived\":false}]}");
        var client = await host.StartAsync<IDeviceSetupClient>();

        var refused = await Assert.ThrowsAsync<ApiException<LoginErrorResponse>>(() =>
            client.SetDeviceIdAsync(new DeviceSetupRequest { DeviceId = "host-1", DeviceType = DeviceSetupRequestDeviceType.Osm }));

        Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        Assert.Equal("North", refused.Result.AllowedAgencies.Single().Name);
        // The enum value Osm is sent as the string OSM.
        Assert.Equal("OSM", (string?)JObject.Parse(host.Gateway.Received.Single().Body!)["deviceType"]);
    }

    [Fact]
    public async Task RecordsFormSentAgainstAnotherVersion_IsRefusedWithTheServersForm()
    {
        await using var host = new GatewayClientsTestHost(typeof(IRecordsClient));
        // The 409 body holds the server's copy of the form under form.form, next to its
        // historicId.
        host.Gateway.Reply(HttpStatusCode.Conflict, "{\"form\":{\"historicId\":\"h-2\",\"form\":{\"meta\":{\"documentId\":\"form-1\"}}}}");
        var client = await host.StartAsync<IRecordsClient>();
        var request = new FormSendRequestV3 { Form = new FormV3 { Meta = new MetaV3 { DocumentId = "form-1" } } };

        // The id from GetId, the document id form-1, becomes the last path segment.
        var refused = await Assert.ThrowsAsync<ApiException<Conflict409ResponseBody>>(() => client.SendFormV3Async(request.Form.GetId(), request));

        Assert.Equal("https://gateway.test/v3/forms/form-1", host.Gateway.Received.Single().Request.RequestUri!.AbsoluteUri);
        Assert.Equal("h-2", refused.Result.Form.HistoricId);
        Assert.Equal("form-1", refused.Result.Form.Form.GetId());
    }

    [Fact]
    public async Task EvidenceContentLink_IsAskedForTheAgencyTheCallerNames()
    {
        await using var host = new GatewayClientsTestHost(typeof(IEvidenceClient));
        host.Gateway.Reply(HttpStatusCode.OK, "{\"contentLink\":\"https://files.test/ev-1\"}");
        var client = await host.StartAsync<IEvidenceClient>();

        var link = await client.FetchFileContentLinkAsync("ev-1", "agency-1");

        // The agency goes in the query string, not in the path.
        Assert.Equal("https://gateway.test/v1/files/ev-1/contentLink?agency=agency-1", host.Gateway.Received.Single().Request.RequestUri!.AbsoluteUri);
        Assert.Equal("https://files.test/ev-1", link.ContentLink);
    }

    [Fact]
    public async Task SpecManifest_IsReadForTheAgency_AndEachResourceInTheFormatAskedFor()
    {
        await using var host = new GatewayClientsTestHost(typeof(ISpecClient));
        // The first reply answers the manifest request, the second the file download; the download
        // goes to an absolute URL on another host but still passes through the same recording
        // handler.
        host.Gateway
            .Reply(HttpStatusCode.OK, "{\"spec\":{\"format\":\"1.0.0\"},\"resources\":[{\"name\":\"client_spec\",\"type\":\"ClientSpec\",\"contentType\":\"application/json\",\"url\":\"https://files.test/spec.json\"}]}")
            .Reply(_ => new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("<html/>") });
        var client = await host.StartAsync<ISpecClient>();

        var manifest = await client.GetSpecManifestAsync("agency 1");
        using var printItem = new MemoryStream();
        await client.DownloadAsync(printItem, new Uri("https://files.test/print.html"), "2.0.0", CancellationToken.None);

        Assert.Equal("https://gateway.test/v1/agencies/agency%201/spec", host.Gateway.Received[0].Request.RequestUri!.AbsoluteUri);
        Assert.Equal("https://files.test/spec.json", manifest.Resources.Single().Url);
        // The format passed to DownloadAsync is sent as the Accept-Version header.
        Assert.Equal("2.0.0", host.Gateway.Received[1].Request.Headers.GetValues("Accept-Version").Single());
        // The reply body is copied into the caller's stream.
        Assert.Equal("<html/>", global::System.Text.Encoding.UTF8.GetString(printItem.ToArray()));
    }
}
