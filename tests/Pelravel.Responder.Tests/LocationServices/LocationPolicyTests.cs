using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.LocationServices.Internal.Repository;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.LocationServices.Provisioning;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Xunit;
using static Pelravel.Responder.Tests.LocationServices.GisServiceTests;

namespace Pelravel.Responder.Tests.LocationServices;

public class LocationPolicyTests
{
    private const string Policy = """
        { "index": "7", "type": "LOCATION_TRIGGER_POLICY", "operation": "UPDATE",
          "additionalData": { "cadence": 600, "distance": 100, "minimumInterval": 0 } }
        """;

    /// <summary>
    /// The trigger policy the server distributes is kept for the session and becomes a location
    /// subscription: the position goes out on the stream when it starts and when the device has
    /// moved the policy's distance, marked as sent under a policy, and a new connection after a
    /// dropped one starts it again.
    /// </summary>
    [Fact]
    public async Task PolicyFromTheServer_BecomesASubscription_ThatSendsTheDevicesPosition()
    {
        await using var host = new CoreLocationTestHost(new GisSpec());
        await host.SignInAsync();
        var demo = host.Get<IDemoLocationSource>();
        demo.SetDemoLocation(Fix(47.6, -122.3));
        host.Stream.Change(StreamingState.FullyConnected);

        await host.DistributeAsync(Policy);

        var first = await host.Stream.NextUpdateAsync();
        Assert.Equal((TriggerType.Connect, 47.6, -122.3), (first.Trigger.TriggerType, first.Location.Latitude, first.Location.Longitude));
        Assert.Equal((true, CoreLocationTestHost.LastActive), (first.DeviceStatus.LocationPolicy, first.DeviceStatus.LastUsageTime));
        demo.SetDemoLocation(Fix(47.602, -122.3)); // about 220 m
        var moved = await host.Stream.NextUpdateAsync();
        Assert.Equal((TriggerType.Distance, 47.602), (moved.Trigger.TriggerType, moved.Location.Latitude));
        var stored = await host.Get<ILocationPolicyRepository>().TryGetAsync();
        Assert.Equal((600, 100, 0), (stored.Cadence, stored.Distance, stored.MinimumInterval));

        host.Stream.Change(StreamingState.Disconnected);
        demo.SetDemoLocation(Fix(47.604, -122.3));
        host.Stream.Change(StreamingState.FullyConnected);
        var resumed = await host.Stream.NextUpdateAsync();
        Assert.Equal((TriggerType.Connect, 47.604), (resumed.Trigger.TriggerType, resumed.Location.Latitude));
    }

    /// <summary>
    /// The policy resumes at the next sign-in and follows the stream: a dropped stream ends
    /// the subscription and a new connection starts it again.
    /// </summary>
    [Fact]
    public async Task Policy_ResumesAtTheNextSignIn_AndFollowsTheStreamsState()
    {
        await using var host = new CoreLocationTestHost(new GisSpec());
        await host.SignInAsync();
        await host.DistributeAsync(Policy);
        await host.SignOutAsync();

        await host.SignInAsync();
        var demo = host.Get<IDemoLocationSource>();
        demo.SetDemoLocation(Fix(47.6, -122.3));
        host.Stream.Change(StreamingState.FullyConnected);
        Assert.Equal(TriggerType.Connect, (await host.Stream.NextUpdateAsync()).Trigger.TriggerType);

        host.Stream.Change(StreamingState.Disconnected);
        demo.SetDemoLocation(Fix(47.602, -122.3));
        Assert.True(await host.Stream.NothingSentWithinAsync(TimeSpan.FromMilliseconds(300)));
        host.Stream.Change(StreamingState.FullyConnected);
        var resumed = await host.Stream.NextUpdateAsync();
        Assert.Equal((TriggerType.Connect, 47.602), (resumed.Trigger.TriggerType, resumed.Location.Latitude));
    }

    /// <summary>
    /// Outside the cadence, the position goes out for an immediate request that has not expired,
    /// and once more, marked as a logout, when the user signs out.
    /// </summary>
    [Fact]
    public async Task ImmediateRequestsAndLogout_SendThePosition_UnlessTheRequestExpired()
    {
        await using var host = new CoreLocationTestHost(new GisSpec());
        await host.SignInAsync();
        host.Get<IDemoLocationSource>().SetDemoLocation(Fix(47.6, -122.3));
        host.Stream.Change(StreamingState.FullyConnected);
        await host.DistributeAsync(Policy);
        await host.Stream.NextUpdateAsync();

        await host.Stream.PushAsync(Immediate("old", DateTimeOffset.Now.AddMinutes(-1)));
        Assert.True(await host.Stream.NothingSentWithinAsync(TimeSpan.FromMilliseconds(300)));
        await host.Stream.PushAsync(Immediate("now", DateTimeOffset.Now.AddMinutes(1)));
        Assert.Equal(TriggerType.Immediate, (await host.Stream.NextUpdateAsync()).Trigger.TriggerType);

        await host.Get<ILocationPolicyService>().SendLogoutAsync();
        var last = await host.Stream.NextUpdateAsync();
        Assert.Equal((TriggerType.Logout, 47.6), (last.Trigger.TriggerType, last.Location.Latitude));
    }

    /// <summary>
    /// An external GPS in the agency's spec makes the session use the NMEA source on its port, whose
    /// fixes go out as GPS positions; the session's end clears the source.
    /// </summary>
    [Fact]
    public async Task ExternalGpsInTheSpec_IsTheSessionsSource_AndItsFixesAreSentAsGps()
    {
        var port = LocationServicesTestHost.FreeUdpPort();
        await using var host = new CoreLocationTestHost(new GisSpec { ExternalGps = new ExternalGps { ListenPort = port } });
        await host.SignInAsync(loadProvisioning: true);
        var locations = host.Get<ILocationService>();

        Assert.Equal(LocationSourceType.IotNmea, host.Get<ILocationProvisioningService>().ProvisionedSourceType);
        Assert.Equal((LocationSourceType.IotNmea, port), (locations.CurrentSource?.Source, host.Get<INmeaLocationSource>().ListenPort));
        host.Stream.Change(StreamingState.FullyConnected);
        var fix = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        locations.LocationUpdated += (_, location) => fix.TrySetResult();
        var now = DateTime.UtcNow;
        LocationServicesTestHost.SendNmea(port, $"GPGGA,{now:HHmmss},4736.000,N,12218.000,W,1,08,0.9,545.4,M,46.9,M,,",
            $"GPRMC,{now:HHmmss},A,4736.000,N,12218.000,W,000.0,000.0,{now:ddMMyy},003.1,W");
        await fix.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await host.DistributeAsync(Policy);

        var sent = await host.Stream.NextUpdateAsync();
        Assert.Equal((Location2Source.Gps, 47.6), (sent.Location.Source, Math.Round(sent.Location.Latitude, 3)));
        await host.SignOutAsync();
        Assert.Null(locations.CurrentSource);
    }

    private static ImmediateLocationRequest Immediate(string id, DateTimeOffset expiry) => new()
    {
        ResponseId = id,
        Payload = new ImmediateLocationRequestPayload { Id = id, ExpiryDate = expiry },
    };
}
