/*
 * Reads settings bound from CommsTestHost's in-memory configuration: the web socket base address
 * registered for IClientWebSocketService, and the connectivity poll backoff built from its
 * initial, maximum and iteration values.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Xunit;

namespace Pelravel.Responder.Tests.Comms;

/// <summary>
/// Settings the comms registrations bind: server addresses and backoff.
/// </summary>
public class CommsSettingsTests
{
    [Fact]
    public async Task WebSocketAddress_ComesFromTheWebSocketSettings()
    {
        await using var host = new CommsTestHost();
        var addresses = host.Services.GetRequiredService<IBaseAddressSource>();

        Assert.Equal(new Uri("wss://gateway.test/ws"), addresses.GetBaseAddress<IClientWebSocketService>());
        // A type with no address registered gets null.
        Assert.Null(addresses.GetBaseAddress<CommsSettingsTests>());
    }

    [Fact]
    public async Task ConnectivityPollBackoff_StartsAtOnceThenDoublesUpToItsMaximum()
    {
        await using var host = new CommsTestHost();
        var settings = host.Services.GetRequiredService<IOptions<CommsStatusSettings>>().Value;

        var intervals = settings.ConnectivityPollBackoffStrategy.GetIntervals().Select(i => i.TotalSeconds);

        // With 1 s initial, 4 s maximum and 5 iterations: an immediate poll, then 1, 2, 4, and 4
        // again once doubling reaches the cap.
        Assert.Equal([0d, 1, 2, 4, 4], intervals);
    }
}
