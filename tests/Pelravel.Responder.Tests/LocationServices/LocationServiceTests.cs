/*
 * Tests of the location service as the host registers it. They switch between the demo source and
 * the NMEA source and check which positions and availability changes reach the service's events.
 * They then query the last known and the current position, with a maximum age, a wait and each
 * timeout behaviour. Each test builds its own provider, with a signed-in user and a started
 * session, so no state is shared between tests.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Xunit;
using static Pelravel.Responder.Tests.LocationServices.LocationServicesTestHost;

namespace Pelravel.Responder.Tests.LocationServices;

public class LocationServiceTests
{
    [Fact]
    public async Task SetSource_HandsOnTheChosenSourcesPositions_AndStopsForwardingTheOldOne()
    {
        await using var provider = await CreateAsync();
        var service = provider.GetRequiredService<ILocationService>();
        var demo = provider.GetRequiredService<IDemoLocationSource>();
        provider.GetRequiredService<INmeaLocationSource>().ListenPort = FreeUdpPort();
        // A null entry records an update that tells listeners the position is gone, which happens
        // when a switch or clear leaves no position.
        var updates = new List<ILocation?>();
        var statuses = new List<bool>();
        service.LocationUpdated += (_, location) => updates.Add(location);
        service.StatusChanged += (_, available) => statuses.Add(available);

        await service.SetSourceAsync(LocationSourceType.SimulatedDemo);
        var here = At(51.5, -0.12);
        demo.SetDemoLocation(here);

        // Setting the demo position gives exactly one update and one status change to true.
        Assert.Equal([here], updates);
        Assert.Equal([true], statuses);
        Assert.True(service.IsAvailable);
        Assert.Equal(here, service.GetLastKnownLocation());

        // The NMEA source listens on a fresh port and has received nothing, so switching to it
        // reports a null position and unavailability. The demo position set afterwards is no
        // longer forwarded.
        await service.SetSourceAsync(LocationSourceType.IotNmea);
        demo.SetDemoLocation(At(52, 0));

        Assert.Equal(LocationSourceType.IotNmea, service.CurrentSource?.Source);
        Assert.Equal([here, null], updates);
        Assert.Equal([true, false], statuses);
        Assert.Null(service.GetLastKnownLocation());

        // No event follows here, because the NMEA source had no position to withdraw.
        await service.SetSourceAsync(LocationSourceType.None);
        Assert.Null(service.CurrentSource);

        // Clearing a source that has a position tells the listeners it is gone.
        await service.SetSourceAsync(LocationSourceType.SimulatedDemo);
        await service.SetSourceAsync(LocationSourceType.None);
        // Switching back to the demo source forwards its last position, (52, 0), and clearing it
        // then sends null. Updates are therefore here, null, (52, 0), null.
        Assert.Equal(4, updates.Count);
        Assert.Null(updates[3]);
        Assert.Equal([true, false, true, false], statuses);
    }

    [Fact]
    public async Task LastKnownLocation_IsFilteredByAge_AndCurrentLocationWaitsOrFallsBackAsAsked()
    {
        await using var provider = await CreateAsync();
        var service = provider.GetRequiredService<ILocationService>();
        var demo = provider.GetRequiredService<IDemoLocationSource>();
        var maxAge = TimeSpan.FromSeconds(30);
        var shortWait = TimeSpan.FromMilliseconds(50);

        // Asked before any source is set, the service waits for one.
        var waiting = service.GetCurrentLocationAsync(maxAge, TimeSpan.FromSeconds(10));
        // At one minute old, this position is older than the 30-second maximum age.
        var stale = At(51.5, -0.12, age: TimeSpan.FromMinutes(1));
        demo.SetDemoLocation(stale);
        await service.SetSourceAsync(LocationSourceType.SimulatedDemo);

        // Without an age limit the stale position is returned; with the 30-second limit it is
        // filtered out.
        Assert.Equal(stale, service.GetLastKnownLocation());
        Assert.Null(service.GetLastKnownLocation(maxAge));
        // The default timeout behaviour gives null after the 50 ms wait. ReturnLastKnown gives the
        // stale position even though it is too old, and ThrowException raises TimeoutException.
        Assert.Null(await service.GetCurrentLocationAsync(maxAge, shortWait));
        Assert.Equal(stale, await service.GetCurrentLocationAsync(maxAge, shortWait, TimeoutBehavior.ReturnLastKnown));
        await Assert.ThrowsAsync<TimeoutException>(() => service.GetCurrentLocationAsync(maxAge, shortWait, TimeoutBehavior.ThrowException));

        var fresh = At(51.6, -0.12);
        demo.SetDemoLocation(fresh);
        // The first request, started before any source with a 10-second wait, was not completed by
        // the stale position. Only the fresh one, within 30 seconds, completes it.
        Assert.Equal(fresh, await WithinAsync(waiting));
    }
}
