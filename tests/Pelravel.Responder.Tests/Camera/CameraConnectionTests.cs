/*
 * Checks how the camera service connects to the scripted camera of CameraTestHost, which records
 * each request's route, query, body and authorization and can be given replies and notifications.
 * The first test follows a full connect: token, device load, officer login, a login notification
 * and the session unload. The second test makes connects fail at the token step and after the
 * notification socket has opened, retries them, and has the camera refuse the token. The last test
 * checks the URLs built from a service URL or a host name.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Camera.Services.Internal.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Xunit;

namespace Pelravel.Responder.Tests.Camera;

public class CameraConnectionTests
{
    [Fact]
    public async Task Connect_SignsInAtTheGivenAddress_LoadsTheDevice_AndLogsTheOfficerIn()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        var states = new List<CameraConnectionState>();
        // Subscribed before connecting, so every state the connect passes through is captured in
        // order.
        host.CameraService.StateChanged += (_, _) => states.Add(host.CameraService.State);

        await host.ConnectAsync();

        Assert.Equal(CameraConnectionState.Connected, host.CameraService.State);
        Assert.Equal([CameraConnectionState.Connecting, CameraConnectionState.Connected], states);
        // The connection request carries the camera's own URL, which is the form GenerateUrls
        // keeps unchanged.
        Assert.Equal(camera.Url, host.CameraService.LastConnectionRequest.HostOrServiceUrl);
        // Call order: token, device list, cameras and state of device d1, sign-out of the officer
        // the camera reported, sign-in, then the recordings list.
        Assert.Equal(
            ["POST auth/token", "GET devices", "GET devices/d1/cameras", "GET devices/d1/state", "POST devices/d1/logout", "POST devices/d1/login", "GET devices/d1/events"],
            camera.Routes);
        // Requests[0] is the token POST, whose body carries the password and which is sent without
        // a token.
        Assert.Equal("""{"password":"secret"}""", camera.Requests[0].Body);
        // The token the camera gave is sent on every later call and on the notification socket.
        Assert.Null(camera.Requests[0].Authorization);
        Assert.All(camera.Requests.Skip(1), r => Assert.Equal("camera-token", r.Authorization));
        Assert.Equal("camera-token", camera.SocketAuthorization);
        Assert.Equal("camera-token", host.CameraService.GetCurrentAuthToken());
        // The officer the camera reported is signed out before the app's officer signs in.
        Assert.Equal("""{"id":"officer-2"}""", camera.Requests[4].Body);
        // Requests[5] is the login, carrying the app's officer id, while Requests[4] is the logout
        // of officer-2.
        Assert.Equal($$"""{"id":"{{CameraTestHost.OfficerId}}"}""", camera.Requests[5].Body);

        var device = host.CameraService.DeviceService!.ActiveDevice!;
        Assert.Equal(("d1", "Patrol camera", "G3"), (device.Id, device.Name, device.DeviceType));
        Assert.Equal(["Body", "Front Wide"], device.Cameras.Values.Select(c => c.Position));
        // Camera "1" is chosen as the active camera once the device loads.
        Assert.Equal("1", host.CameraService.LiveStreamService!.ActiveCamera!.Id);

        // A login notification makes the device state be read again.
        camera.Reply("GET devices/d1/state", $$"""{"isRecording":true,"loggedInOfficerId":"{{CameraTestHost.OfficerId}}"}""");
        await camera.NotifyAsync("""{"type":"Complex","category":"NT_Login","notificationId":"n1"}""");
        // Notifications are handled asynchronously, so the test polls until the state changes.
        await CameraTestHost.UntilAsync(() => device.State.LoggedInOfficerId == CameraTestHost.OfficerId);
        Assert.True(device.State.IsRecording);

        // Ending the session signs the officer out and leaves the camera ready to connect again.
        await host.Services.GetRequiredService<ISessionAwareNotifier>().NotifyUnloadAsync();

        // After unload the service is back in NotInitialized, the state from which it can connect
        // again.
        Assert.Equal(CameraConnectionState.NotInitialized, host.CameraService.State);
        // The last request signs out the app's officer.
        Assert.Equal(("POST devices/d1/logout", $$"""{"id":"{{CameraTestHost.OfficerId}}"}"""), (camera.Requests[^1].Route, camera.Requests[^1].Body));
        Assert.Null(host.CameraService.DeviceService.ActiveDevice);
        Assert.Null(host.CameraService.GetCurrentAuthToken());
    }

    [Fact]
    public async Task FailedConnect_EndsInError_CanBeRetried_AndAnExpiredTokenDisconnects()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        // The token request is refused with 401.
        camera.Reply("POST auth/token", """{"token":""}""", HttpStatusCode.Unauthorized);

        await host.ConnectAsync();

        Assert.Equal(CameraConnectionState.DisconnectedWithError, host.CameraService.State);
        // After the failed token request no further call is made.
        Assert.Equal(["POST auth/token"], camera.Routes);

        // A failure after the notification socket has opened closes it again and drops the token.
        camera.Reply("POST auth/token", """{"token":"camera-token"}""");
        // The recordings list is the last connect step, so this failure comes after the socket has
        // opened.
        camera.Reply("GET devices/d1/events", HttpStatusCode.InternalServerError);
        await host.ConnectAsync();
        Assert.Equal(CameraConnectionState.DisconnectedWithError, host.CameraService.State);
        // The concrete service is read for its socket State, which shows the socket was closed
        // again.
        Assert.Equal(CameraWebSocketState.Disconnected, ((CameraWebSocketService)host.Services.GetRequiredService<ICameraWebSocketService>()).State);
        Assert.Null(host.CameraService.GetCurrentAuthToken());

        // With the list fixed, a third connect from DisconnectedWithError succeeds, showing an
        // error state allows a retry.
        camera.Reply("GET devices/d1/events", """{"data":[],"totalEventsCount":0}""");
        await host.ConnectAsync();
        Assert.Equal(CameraConnectionState.Connected, host.CameraService.State);

        // The camera refusing the token ends the connection with an error.
        camera.Reply("POST devices/d1/record/start", HttpStatusCode.Unauthorized);
        var device = host.CameraService.DeviceService!.ActiveDevice!;
        // A 401 on start recording makes the call throw.
        await Assert.ThrowsAnyAsync<Exception>(() => device.StartRecordingAsync(CancellationToken.None));

        // The move to DisconnectedWithError follows the failure asynchronously, so the test polls
        // for it.
        await CameraTestHost.UntilAsync(() => host.CameraService.State == CameraConnectionState.DisconnectedWithError);
        Assert.Null(host.CameraService.GetCurrentAuthToken());
    }

    [Fact]
    public void Urls_KeepAGivenServiceUrl_AndMakeSecureOnesForAHostName()
    {
        // A full service URL is kept, and the socket URL swaps http for ws and api/v1/ for ws
        // under the same host, port and path.
        Assert.Equal(("http://camera.test:8080/ExternalView/api/v1/", "ws://camera.test:8080/ExternalView/ws"),
            "http://camera.test:8080/ExternalView/api/v1/".GenerateUrls());
        // A bare host name gets https and wss with the ExternalView paths added.
        Assert.Equal(("https://camera.example/ExternalView/api/v1/", "wss://camera.example/ExternalView/ws"),
            "camera.example".GenerateUrls());
        // Text that is not a valid host, and an empty string, are rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => "not a host!".GenerateUrls());
        Assert.Throws<ArgumentException>(() => "".GenerateUrls());
    }
}
