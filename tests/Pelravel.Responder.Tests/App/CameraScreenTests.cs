/*
 * Exercises the camera section end to end against the host's fake camera. The fake answers routes
 * registered with Reply, records each request's route and body, and can push notifications.
 * ConnectAsync starts a user session and navigates the main view. It then waits for the connection
 * page in CameraMainRegion, fills in the URL and password, and waits for the dashboard. Each test
 * registers its replies before calling ConnectAsync. The tests cover the recordings list and
 * playback, the tags dialog when no form configuration comes back, and the live view's start,
 * offer and answer, and stop sequence.
 */
using System.Net;
using Pelravel.Responder.App.ViewModels.Camera.Connection;
using Pelravel.Responder.App.ViewModels.Camera.Dashboard;
using Pelravel.Responder.App.ViewModels.Camera.Dialogs;
using Pelravel.Responder.App.ViewModels.Camera.Navigation;
using Pelravel.Responder.App.ViewModels.Camera.Recordings;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Tests.Camera;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class CameraScreenTests
{
    /// <summary>
    /// The camera is the only section this agency has, so the main page opens it, on its connection
    /// page while no camera is connected; connecting there opens the dashboard.
    /// </summary>
    private static async Task<DashboardViewModel> ConnectAsync(AppViewModelTestHost host)
    {
        await host.Get<IUserSessionService>().StartSessionAsync();
        var regions = host.Get<INavigationService>().RegionCollection;
        host.Get<RootViewModel>();
        await host.Get<INavigationService>().NavigateAsync<IMainViewModel>("RootRegion");
        await CameraTestHost.UntilAsync(() => regions.TryGetRegionByName("CameraMainRegion", out var region) && region.Current is CameraConnectionViewModel);
        var connection = (CameraConnectionViewModel)regions["CameraMainRegion"]!.Current!;
        // While the URL and password are empty, connecting cannot run.
        Assert.False(connection.ConnectCommand.CanExecute(null));

        // The fake camera's own URL, so the app's requests reach the host's fake.
        connection.Url = host.Camera.Url;
        connection.Password = "secret";
        connection.ConnectCommand.Execute(null);

        await CameraTestHost.UntilAsync(() => regions["CameraMainRegion"]!.Current is DashboardViewModel);
        return (DashboardViewModel)regions["CameraMainRegion"]!.Current!;
    }

    [Fact]
    public async Task CameraScreen_ConnectsToTheCamera_ListsItsRecordingsNewestFirst_AndPlaysOneBack()
    {
        // The events route is registered before connecting, because the dashboard loads recordings
        // with no further action from the test.
        using var host = new AppViewModelTestHost(features: ("IsCarCameraEnabled", true));
        // e1 has an empty video object. e2 has two streams: the Body source names a kind and the
        // FrontWide source names none.
        host.Camera.Reply("GET devices/d1/events", """
            {"data":[
              {"id":"e1","eventCategory":"Traffic stop","startTime":"2024-05-01T08:00:00+00:00","stopTime":"2024-05-01T08:10:00+00:00","video":{}},
              {"id":"e2","eventCategory":"Pursuit","startTime":"2024-05-02T09:00:00+00:00","stopTime":"2024-05-02T09:03:00+00:00",
               "video":{"streams":[
                 {"cameraLocation":"Body","sources":[{"location":"https://camera.test/e2/body.mpd","kind":"DVR"}]},
                 {"cameraLocation":"FrontWide","sources":[{"location":"https://camera.test/e2/front.mpd"}]}]}}],
             "totalEventsCount":2}
            """);

        var dashboard = await ConnectAsync(host);
        // The connection page is done with once the dashboard shows.
        Assert.Same(dashboard, Assert.Single(((IMultiRegion)host.Get<INavigationService>().RegionCollection["CameraMainRegion"]!).ViewModels));

        // Recordings load asynchronously, so the test waits until both are in.
        await CameraTestHost.UntilAsync(() => dashboard.RecordingsViewModel.Recordings.Count == 2);
        // e2 starts a day after e1 and so comes first. Durations are stopTime minus startTime:
        // 09:03 − 09:00 gives 3 minutes and 08:10 − 08:00 gives 10.
        Assert.Equal([("Pursuit", TimeSpan.FromMinutes(3)), ("Traffic stop", TimeSpan.FromMinutes(10))],
            dashboard.RecordingsViewModel.Recordings.Select(r => (r.Label, r.Duration!.Value)));
        // Connecting posted the password as a JSON body to auth/token.
        Assert.Contains(("POST auth/token", """{"password":"secret"}"""), host.Camera.Requests.Select(r => (r.Route, r.Body)));

        // After sorting, index 0 is the Pursuit recording.
        dashboard.RecordingsViewModel.Recordings[0].ShowPlaybackCommand.Execute(null);

        var regions = host.Get<INavigationService>().RegionCollection;
        await CameraTestHost.UntilAsync(() => regions["CameraMainRegion"]!.Current is CameraRecordingPlaybackViewModel);
        var playback = (CameraRecordingPlaybackViewModel)regions["CameraMainRegion"]!.Current!;
        Assert.Equal("Pursuit", playback.Title);
        // Each camera's stream plays from the camera with its token.
        Assert.Equal([("Body", "https://camera.test/e2/body.mpd", MediaSourceType.Dash, "camera-token"), ("Front Wide", "https://camera.test/e2/front.mpd", MediaSourceType.Dash, "camera-token")],
            playback.Streams.Select(x => (x.Position, x.MediaSource.Uri.ToString(), x.MediaSource.MediaType, x.MediaSource.GetAuthToken())));
        // In the assertion above, FrontWide from the JSON shows as "Front Wide", and both .mpd
        // sources are Dash whether or not a kind is named. The first stream, Body, starts out
        // selected.
        Assert.Same(playback.Streams[0], playback.SelectedStream);
    }

    [Fact]
    public async Task TagsDialog_StopsBeingBusy_WhenTheCameraCannotSendItsTagsForm()
    {
        using var host = new AppViewModelTestHost(features: ("IsCarCameraEnabled", true));
        await ConnectAsync(host);

        // The camera answers no configuration to build the form from.
        host.Get<IUiContext>().ShowCameraTagsFormDialog(host.Get<ICameraService>().DeviceService.ActiveDevice!, "e1");

        // The dialog is open straight away, while its form is still loading.
        var dialog = Assert.IsType<CameraTagsFormDialogViewModel>(Assert.Single(host.Get<IDialogService>().Region.OpenDialogs));
        // The wait only ends if IsBusy turns false after the failed load.
        await CameraTestHost.UntilAsync(() => !dialog.BusyIndicator.IsBusy);
        // No form is built when no configuration is available.
        Assert.Null(dialog.SimpleForm);
    }

    [Fact]
    public async Task LiveView_PlayingStartsTheStream_TheOfferAndAnswerStreamIt_PausingStopsIt()
    {
        using var host = new AppViewModelTestHost(features: ("IsCarCameraEnabled", true));
        var camera = host.Camera;
        // Start, stop and the answer PUT reply with no content. The GET returns an SDP offer with
        // one media line tagged mid 0.
        camera.Reply("POST devices/d1/cameras/1/liveview/stop", HttpStatusCode.NoContent);
        camera.Reply("POST devices/d1/cameras/1/liveview/start", HttpStatusCode.NoContent);
        camera.Reply("GET devices/d1/cameras/1/liveview/info", """{"sdpOfferText":"v=0\r\na=mid:0\r\n"}""");
        camera.Reply("PUT devices/d1/cameras/1/liveview/info", HttpStatusCode.NoContent);
        var live = (await ConnectAsync(host)).LiveViewModel;
        var liveStream = host.Get<ICameraService>().LiveStreamService;

        // Setting the player to Playing is what starts the stream; the service moves to Starting.
        live.VideoPlayerState = VideoPlayerState.Playing;
        await CameraTestHost.UntilAsync(() => liveStream.LivestreamState == LivestreamState.Starting);

        // The camera says when its offer is ready: the view gets it, and its answer streams.
        await camera.NotifyAsync("""{"type":"LiveviewStatusUpdate","data":"Started"}""");
        await CameraTestHost.UntilAsync(() => live.SdpOffer is not null);
        // MediaId is read from the offer's a=mid:0 line.
        Assert.Equal("0", live.SdpOffer!.Value.MediaId);
        // Setting the view's answer is followed by Livestreaming; a PUT reply to liveview/info is
        // registered for it.
        live.SdpAnswer = "v=0\r\n";
        await CameraTestHost.UntilAsync(() => liveStream.LivestreamState == LivestreamState.Livestreaming);
        // The player stays Playing once streaming starts.
        Assert.Equal(VideoPlayerState.Playing, live.VideoPlayerState);

        // Pausing returns the service to Idle and clears the offer, and the stop route is the last
        // request.
        live.VideoPlayerState = VideoPlayerState.Paused;
        await CameraTestHost.UntilAsync(() => liveStream.LivestreamState == LivestreamState.Idle && live.SdpOffer is null);
        Assert.Equal("POST devices/d1/cameras/1/liveview/stop", camera.Requests[^1].Route);
        // The stop sequence leaves the view without an error.
        Assert.False(live.HasError);
    }
}
