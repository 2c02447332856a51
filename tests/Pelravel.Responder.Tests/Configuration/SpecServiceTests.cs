/*
 * Checks the spec service: a manifest drives the download of the spec body and print items, a spec
 * is kept across sign-ins, and a pushed change triggers a new download. Failures are checked too:
 * a server error reaches every waiter, a refused format is noted instead of thrown, and a spec
 * that cannot be built is neither stored nor announced. Each test builds a ConfigurationTestHost,
 * serves canned gateway replies, and reads what was sent through the gateway's record of requests.
 * Tests that check storage use two hosts in turn over the same root folder.
 */
using System.Net;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Xunit;
using static Pelravel.Responder.Tests.Configuration.ConfigurationTestHost;

namespace Pelravel.Responder.Tests.Configuration;

public sealed class SpecServiceTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-config-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task SpecManifest_DecidesWhatIsDownloaded_TheSpecBodyAndEachPrintItemInItsFormat()
    {
        await using var host = new ConfigurationTestHost(_root);
        // The $$ raw string makes {{GatewayUrl}} an interpolation while single braces stay literal
        // JSON, so each resource URL points back at the test gateway.
        host.Gateway.On("GET", "/spec/v1/agencies/agency/spec", $$"""
            { "spec": { "format": "1.0.0" }, "resources": [
              { "name": "spec", "type": "clientSpec", "contentType": "application/json", "url": "{{GatewayUrl}}spec/body" },
              { "name": "ticket", "type": "printTemplate", "contentType": "text/html", "url": "{{GatewayUrl}}spec/print/ticket" },
              { "name": "logo", "type": "printResource", "contentType": "image/png", "url": "{{GatewayUrl}}spec/print/logo" } ] }
            """);
        host.Gateway.On("GET", "/spec/body", AgencySpecJson.Spec);
        host.Gateway.On("GET", "/spec/print/ticket", "<p>{{ticket}}</p>");
        host.Gateway.On("GET", "/spec/print/logo", "PNG");
        await host.StartAsync();
        await host.SignInAsync();
        var specs = host.Get<ISpecService>();
        var updates = 0;
        specs.SpecUpdated += (_, _) => updates++;

        await specs.DownloadAsync();

        // The shared spec body declares a single form, arrest.
        Assert.Equal("arrest", Assert.Single((await specs.GetSpecAsync()).Forms).Key);
        Assert.Equal(1, updates);
        // ToDictionary throws on a repeated path, so this line also proves each resource was
        // fetched only once.
        var sent = host.Gateway.Received.ToDictionary(r => r.Path, r => r.Request);
        // The paths are sorted so that the order of the downloads does not matter.
        Assert.Equal(["/spec/body", "/spec/print/logo", "/spec/print/ticket", "/spec/v1/agencies/agency/spec"], sent.Keys.Order());
        Assert.Equal("Bearer token-1", sent["/spec/v1/agencies/agency/spec"].Headers.Authorization?.ToString());
        Assert.Equal(["8.13.0"], sent["/spec/body"].Headers.GetValues("Accept-Version"));
        // The print template is requested with the manifest's spec format, while the spec body
        // gets its own version; the printResource entry gets no Accept-Version header.
        Assert.Equal(["1.0.0"], sent["/spec/print/ticket"].Headers.GetValues("Accept-Version"));
        Assert.False(sent["/spec/print/logo"].Headers.Contains("Accept-Version"));
        var printItems = host.Get<IPrintItemRepository>();
        using var ticket = new StreamReader((await printItems.FindAndOpenReadStreamAsync(PrintItemType.Template, "ticket"))!);
        Assert.Equal("<p>{{ticket}}</p>", await ticket.ReadToEndAsync());
        // The logo, a printResource, is found under PrintItemType.Template as well.
        using var logo = new StreamReader((await printItems.FindAndOpenReadStreamAsync(PrintItemType.Template, "logo"))!);
        Assert.Equal("PNG", await logo.ReadToEndAsync());
    }

    [Fact]
    public async Task Spec_StoredWhenDownloaded_IsReadAtTheNextSignIn_AndAPushedChangeDownloadsItAgain()
    {
        // The first host is disposed before the second opens the same root, so the second host can
        // only have its spec from what the first one stored.
        await using (var first = new ConfigurationTestHost(_root))
        {
            first.ServeSpec();
            await first.StartAsync();
            await first.SignInAsync();
            await first.Get<ISpecService>().DownloadAsync();
        }

        await using var host = new ConfigurationTestHost(_root);
        await host.StartAsync();
        await host.SignInAsync();
        var specs = host.Get<ISpecService>();

        Assert.True(specs.HasSpec());
        Assert.Equal("4.2", (await specs.GetSpecAsync()).PackageInfo.Version);
        // No gateway request was sent, so the spec came from storage.
        Assert.Empty(host.Gateway.Received);

        host.ServeSpec(AgencySpecJson.Spec.Replace("\"version\": \"4.2\"", "\"version\": \"4.3\""));
        // Single fails unless exactly one registered change processor handles spec changes.
        var processor = host.Get<IEnumerable<IDistributionChangeProcessor>>().Single(p => p.SupportedTypes.Contains(ResourceType.Spec));
        await processor.ProcessChangesAsync([new PushedChange(ResourceType.Spec, "spec")], default);

        Assert.Equal("4.3", specs.AvailableSpec!.PackageInfo.Version);
    }

    [Fact]
    public async Task SpecDownload_Failure_ReachesTheWaiters_AndARefusedFormatIsNotedAndNotThrown()
    {
        await using var host = new ConfigurationTestHost(_root);
        await host.StartAsync();
        await host.SignInAsync();
        var specs = host.Get<ISpecService>();
        // The request for the spec is started before any download, so it is still pending when the
        // download fails; it must then fail with the same exception instance.
        var waiting = specs.GetSpecAsync();

        host.Gateway.On("GET", "/spec/v1/agencies/agency/spec", "{}", HttpStatusCode.InternalServerError);
        var failure = await Assert.ThrowsAsync<ApiException>(() => specs.DownloadAsync());
        Assert.Same(failure, await Assert.ThrowsAsync<ApiException>(() => waiting));
        Assert.False(specs.HasFormatNotSupportedByServer());

        // A Not Acceptable reply does not throw. It sets the format flag and leaves the service
        // without a spec.
        host.Gateway.On("GET", "/spec/v1/agencies/agency/spec", "{}", HttpStatusCode.NotAcceptable);
        await specs.DownloadAsync();
        Assert.True(specs.HasFormatNotSupportedByServer());
        Assert.False(specs.HasSpec());
    }

    [Fact]
    public async Task DownloadedSpec_ThatCannotBeBuilt_FailsTheDownload_AndIsNeitherStoredNorAnnounced()
    {
        await using var host = new ConfigurationTestHost(_root);
        // Two barcodes of the same type make the spec impossible to build, and the download fails
        // with ArgumentException.
        host.ServeSpec(AgencySpecJson.Spec.Replace("\"barcodes\": []", "\"barcodes\": [{ \"type\": \"driverLicense\" }, { \"type\": \"driverLicense\" }]"));
        await host.StartAsync();
        await host.SignInAsync();
        var specs = host.Get<ISpecService>();
        var updates = 0;
        specs.SpecUpdated += (_, _) => updates++;

        await Assert.ThrowsAsync<ArgumentException>(() => specs.DownloadAsync());

        Assert.Equal(0, updates);
        // The failed spec was not stored, so the repository is still empty.
        Assert.Null(await host.Get<IAgencySpecRepository>().TryGetAsync());
    }

    [Fact]
    public async Task StoredSpec_MarkedStaleWhenTheServerRefusesItsFormat_IsDownloadedAgainWhenCommsConnect()
    {
        await using (var first = new ConfigurationTestHost(_root))
        {
            first.ServeSpec();
            await first.StartAsync();
            await first.SignInAsync();
            var specs = first.Get<ISpecService>();
            await specs.DownloadAsync();
            first.Gateway.On("GET", "/spec/v1/agencies/agency/spec", "{}", HttpStatusCode.NotAcceptable);
            // A Not Acceptable reply after a stored spec marks that spec stale, so the next host
            // starts with no usable spec.
            await specs.DownloadAsync();
        }

        await using var host = new ConfigurationTestHost(_root);
        host.ServeSpec();
        await host.StartAsync();
        await host.SignInAsync();
        Assert.False(host.Get<ISpecService>().HasSpec());

        // The first reply that reaches the gateway's comms handler, as at sign-in.
        host.Get<ICommsStatusManager>().NotifyCommsOperationOutcome(CommsOperationOutcome.Success);

        await Until(() => host.Get<ISpecService>().HasSpec());
        // Requests holds each request as its method and path, so this checks that the spec body
        // was fetched again.
        Assert.Contains("GET /spec/body", host.Gateway.Requests);
    }
}
