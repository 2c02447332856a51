/*
 * Checks the live stream of the active camera against scripted camera replies. The first test
 * follows a start: stop then start requests, the Started notification, reading the offer, sending
 * an answer, then a restart when another camera is chosen. The second test makes the start, the
 * offer read and the answer send fail, and checks the stream returns to Idle each time.
 */
using System.Net;
using Pelravel.Responder.Core.Camera.Services;
using Xunit;

namespace Pelravel.Responder.Tests.Camera;

public class CameraLiveStreamTests
{
    /// <summary>
    /// SDP offer with one media id, one candidate and one fmtp line, used to check how the offer is
    /// split and rewritten.
    /// </summary>
    private const string Offer = "v=0\r\nm=video 9 UDP/TLS/RTP/SAVPF 96\r\na=mid:0\r\na=candidate:1 1 udp 2122260223 192.0.2.10 50000 typ host\r\na=fmtp:96 profile-level-id=4d0c32\r\n";

    [Fact]
    public async Task LiveStream_StartsForTheActiveCamera_NegotiatesAndStreams()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        camera.Reply("POST devices/d1/cameras/1/liveview/stop", HttpStatusCode.NoContent);
        camera.Reply("POST devices/d1/cameras/1/liveview/start", HttpStatusCode.NoContent);
        // The offer is JSON-serialized so its CRLF line ends survive inside the reply.
        camera.Reply("GET devices/d1/cameras/1/liveview/info", $$"""{"sdpOfferText":{{System.Text.Json.JsonSerializer.Serialize(Offer)}}}""");
        camera.Reply("PUT devices/d1/cameras/1/liveview/info", HttpStatusCode.NoContent);
        camera.Reply("POST devices/d1/cameras/2/liveview/start", HttpStatusCode.NoContent);
        await host.ConnectAsync();
        var liveStream = host.CameraService.LiveStreamService!;

        await liveStream.StartLivestreamAsync(CancellationToken.None);

        // The stream waits in Starting until the camera reports its offer is ready.
        Assert.Equal(LivestreamState.Starting, liveStream.LivestreamState);
        // A stop with no query is sent before the start, and the first start asks for audio
        // without restart.
        Assert.Equal(
            [("POST devices/d1/cameras/1/liveview/stop", ""), ("POST devices/d1/cameras/1/liveview/start", "?audio=true&restart=false")],
            host.Camera.Requests.TakeLast(2).Select(r => (r.Route, r.Query)));

        // The camera says when its offer is ready.
        await camera.NotifyAsync("""{"type":"LiveviewStatusUpdate","data":"Started"}""");
        await CameraTestHost.UntilAsync(() => liveStream.LivestreamState == LivestreamState.Started);

        var info = await liveStream.GetLiveStreamInfoAsync(CancellationToken.None);
        // The media id comes from the a=mid:0 line.
        Assert.Equal("0", info.MediaId);
        // The candidate line is taken out of the offer and kept with its trailing \r, since the
        // offer's lines end in CRLF.
        Assert.Equal(["candidate:1 1 udp 2122260223 192.0.2.10 50000 typ host\r"], info.Candidates);
        // The returned offer has no candidate line, and its profile-level-id 4d0c32 is replaced
        // with 42e01f.
        Assert.Equal("v=0\r\nm=video 9 UDP/TLS/RTP/SAVPF 96\r\na=mid:0\r\na=fmtp:96 profile-level-id=42e01f\r\n", info.SdpOffer);

        // The answer's local host names are replaced before it is sent.
        await liveStream.PutLivestreamInfoAsync("v=0\r\na=candidate:2 1 udp 1 4f1c-9a.local 50002 typ host\r\na=candidate:3 1 udp 1 77ab.local 50004 typ host\r\n", CancellationToken.None);
        Assert.Equal("""{"sdpAnswerText":"v=0\r\na=candidate:2 1 udp 1 127.0.0.1 50002 typ host\r\na=candidate:3 1 udp 1 127.0.0.2 50004 typ host\r\n"}""",
            camera.Requests[^1].Body);
        // Sending the answer moves the stream to Livestreaming.
        Assert.Equal(LivestreamState.Livestreaming, liveStream.LivestreamState);

        // Another camera chosen while streaming restarts the stream on it.
        liveStream.ActiveCamera = host.CameraService.DeviceService!.ActiveDevice!.Cameras["2"];
        // Changing ActiveCamera restarts the stream asynchronously, so the test polls for the
        // start on camera 2.
        await CameraTestHost.UntilAsync(() => camera.Routes.Contains("POST devices/d1/cameras/2/liveview/start"));
        // Starting on a new camera while streaming sends restart=true.
        Assert.Equal("?audio=true&restart=true", camera.Requests[^1].Query);
        Assert.Equal(LivestreamState.Livestreaming, liveStream.LivestreamState);
    }

    [Fact]
    public async Task LiveStreamFailures_ReturnToIdle()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        // The first start fails with 500; no stop reply is scripted in this test.
        camera.Reply("POST devices/d1/cameras/1/liveview/start", HttpStatusCode.InternalServerError);
        await host.ConnectAsync();
        var liveStream = host.CameraService.LiveStreamService!;
        var states = new List<LivestreamState>();
        // Subscribed after connecting, so only the live-stream states of the calls below are
        // recorded.
        liveStream.LiveStreamStateChanged += (_, _) => states.Add(liveStream.LivestreamState);

        // A failed stop before the start is ignored; a failed start puts the earlier state back.
        await Assert.ThrowsAnyAsync<Exception>(() => liveStream.StartLivestreamAsync(CancellationToken.None));
        // The start briefly reaches Starting, then falls back to the Idle it began in.
        Assert.Equal([LivestreamState.Starting, LivestreamState.Idle], states);

        camera.Reply("POST devices/d1/cameras/1/liveview/start", HttpStatusCode.NoContent);
        await liveStream.StartLivestreamAsync(CancellationToken.None);
        // No offer reply is scripted in this test, and the failed read returns the stream to Idle.
        await Assert.ThrowsAnyAsync<Exception>(() => liveStream.GetLiveStreamInfoAsync(CancellationToken.None));
        Assert.Equal(LivestreamState.Idle, liveStream.LivestreamState);

        await liveStream.StartLivestreamAsync(CancellationToken.None);
        // No reply to the answer is scripted either, and the failed send also returns the stream
        // to Idle.
        await Assert.ThrowsAnyAsync<Exception>(() => liveStream.PutLivestreamInfoAsync("v=0", CancellationToken.None));
        Assert.Equal(LivestreamState.Idle, liveStream.LivestreamState);
    }
}
