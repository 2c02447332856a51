/*
 * Tests two gateway-facing parts of distribution: changes pushed on the streaming connection, and
 * the liveness check behind the comms status. DistributionTestHost provides the stream, a fake
 * HTTP gateway and the signed-in services.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Xunit;
using static Pelravel.Responder.Tests.Distribution.DistributionTestHost;

namespace Pelravel.Responder.Tests.Distribution;

public class DistributionStreamingTests
{
    /// <summary>
    /// Changes pushed on the stream are taken by the distribution service (a required component),
    /// stored, indexed by audience and handed to their processors, tenant first.
    /// </summary>
    [Fact]
    public async Task PushedChanges_ReachTheirProcessors_AndMoveTheLatestIndexes()
    {
        var log = new ConcurrentQueue<string>();
        await using var host = new DistributionTestHost(
            new RecordingProcessor(ResourceType.Form, log), new RecordingProcessor(ResourceType.Spec, log));
        await host.SignInAsync();

        // The Agency category feeds the tenant index and User feeds the user index; Upsert, Update
        // and Delete each reach a processor.
        await host.Stream.PushAsync(new DistributionChangesResponse
        {
            Payloads =
            [
                Pushed("form/1", "u7", DistributionChangeOperation.Upsert, "DOCUMENT", DistributionChangeCategory.User),
                Pushed("spec", "t3", DistributionChangeOperation.Update, "SPEC", DistributionChangeCategory.Agency),
                Pushed("form/2", "u8", DistributionChangeOperation.Delete, "DOCUMENT", DistributionChangeCategory.User),
            ],
        });
        await WaitUntil(() => log.Count == 3);

        Assert.Equal("Spec:spec@t3", log.First());
        // Only the spec's place in the log is fixed; the two user changes may finish in either
        // order, so they are sorted before comparing.
        Assert.Equal(new[] { "Form:delete form/2@u8", "Form:form/1@u7" }, log.Skip(1).Order());
        var latest = host.Services.GetRequiredService<IDistributionLatestIndexService>();
        // u8 is the last user change pushed, and t3 is the only tenant one.
        Assert.Equal(("u8", "t3"), (latest.LatestUserIndex, latest.LatestTenantIndex));
        await WaitUntil(() => host.Status.InactiveChangeCount == 0);
    }

    /// <summary>
    /// The comms status poller asks the distribution gateway's liveness, at the address of the
    /// Distribution settings; any failure counts as no connection.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.OK, true)]
    [InlineData(HttpStatusCode.ServiceUnavailable, false)]
    public async Task ConnectionCheck_AsksTheDistributionLiveness(HttpStatusCode answer, bool available)
    {
        await using var host = new DistributionTestHost();
        Uri? asked = null;
        // The fake gateway records the URI it was asked for and answers with the theory's status;
        // a 503 must read as no connection.
        host.Gateway.Reply(request =>
        {
            asked = request.RequestUri;
            return new HttpResponseMessage(answer) { Content = new StringContent("{}") };
        });

        Assert.Equal(available, await host.Services.GetRequiredService<IConnectionChecker>().IsConnectionAvailableAsync(default));
        Assert.Equal("https://localhost:5001/distribution/health/liveness", asked?.ToString());
    }

    /// <summary>
    /// Builds a pushed change payload with the given fields and a default Version object.
    /// </summary>
    private static DistributionChange Pushed(string url, string index, DistributionChangeOperation operation,
        string type, DistributionChangeCategory category) => new()
    {
        Url = url, Index = index, Operation = operation, Type = type, Category = category, Version = new(),
    };
}
