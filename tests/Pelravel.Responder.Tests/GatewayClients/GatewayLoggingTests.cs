using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Xunit;

namespace Pelravel.Responder.Tests.GatewayClients;

/// <summary>
/// The logging wrappers: each call ends its operation in the log within a scope naming the service,
/// and a conditional read the server answers with not-modified ends as a warning, not a failure.
/// </summary>
public class GatewayLoggingTests
{
    [Fact]
    public async Task NotModified_EndsAsAWarning_OtherFailuresAsErrors_BothRethrown()
    {
        await using var host = new GatewayClientsTestHost(typeof(ICadClient));
        host.Gateway.Reply(HttpStatusCode.NotModified).Reply(HttpStatusCode.BadRequest, "{\"message\":\"bad etag\"}");
        var client = await host.StartAsync<ICadClient>();

        await Assert.ThrowsAsync<ApiException>(() => client.GetMultiDispatchIncidentAsync("customer-1", "session-1", "\"etag-1\"", "incident-1"));
        var unchanged = host.Logs.Entries.Last(e => Equals(e.Properties.GetValueOrDefault("itemId"), "incident-1"));
        await Assert.ThrowsAsync<ApiException<ApiError>>(() => client.GetMultiDispatchIncidentAsync("customer-1", "session-1", null!, "incident-2"));
        var failed = host.Logs.Entries.Last(e => Equals(e.Properties.GetValueOrDefault("itemId"), "incident-2"));

        Assert.Equal(LogLevel.Warning, unchanged.Level);
        Assert.Equal(LogLevel.Error, failed.Level);
        Assert.Equal("Cad", failed.Properties["serverService"]?.ToString());
    }
}
