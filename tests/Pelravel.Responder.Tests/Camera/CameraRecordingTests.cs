/*
 * Checks how the recording service loads the camera's recordings, follows its notifications, sends
 * tags and downloads thumbnails, using the scripted camera of CameraTestHost. Recordings are read
 * through ConnectToRecordings, a DynamicData change set turned into an observable cache so tests
 * can look them up by event id. The second test follows paging and the notifications that add,
 * fill in and delete a recording or change recording status. The third test has a recording start
 * while the list is loading. The last test checks that each thumbnail is downloaded at most once,
 * with the camera token.
 */
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Camera.Services.Tagging;
using Xunit;

namespace Pelravel.Responder.Tests.Camera;

public class CameraRecordingTests
{
    [Fact]
    public async Task TagUpdate_IsSentToTheCamera_AndTheRecordingsListComesBackParsed()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        // e1 has three streams: one with a DVR source, one source with no kind, and one with no
        // sources; e2 has an empty video object.
        camera.Reply("GET devices/d1/events", """
            {"data":[
              {"id":"e1","eventCategory":"Traffic stop","startTime":"2024-05-01T08:00:00+00:00","stopTime":"2024-05-01T08:10:00+00:00",
               "video":{"streams":[
                 {"cameraLocation":"Body","sources":[{"location":"https://camera.test/e1/body.mpd","kind":"DVR"}]},
                 {"cameraLocation":"FrontWide","sources":[{"location":"https://camera.test/e1/front.m3u8"}]},
                 {"cameraLocation":"Rear","sources":[]}]}},
              {"id":"e2","video":{}}],
             "totalEventsCount":2}
            """);
        camera.Reply("PUT events/e1/tags/EventCategory", System.Net.HttpStatusCode.NoContent);
        camera.Reply("PUT events/e1/tags/CaseNumber", System.Net.HttpStatusCode.NoContent);
        camera.Reply("POST events/e1/tags/finish", System.Net.HttpStatusCode.NoContent);
        await host.ConnectAsync();
        // The cache holds the recordings by event id for Lookup, and is disposed at the end of the
        // test.
        using var recordings = host.CameraService.RecordingService!.ConnectToRecordings().AsObservableCache();

        // The count comes from totalEventsCount.
        Assert.Equal(2, host.CameraService.RecordingService.RecordingCount);
        var recording = recordings.Lookup("e1").Value;
        // The label comes from eventCategory; a recording read from the list is not a placeholder.
        Assert.Equal(("Traffic stop", false), (recording.Label, recording.IsPlaceholder));
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.Zero), recording.StartTime);
        Assert.Equal(new DateTimeOffset(2024, 5, 1, 8, 10, 0, TimeSpan.Zero), recording.StopTime);
        // The Rear stream, which has no sources, is dropped; FrontWide is shown as "Front Wide"; a
        // source with no kind is treated as Live.
        Assert.Equal(
            [("Body", "https://camera.test/e1/body.mpd", CameraStreamMediaType.DVR), ("Front Wide", "https://camera.test/e1/front.m3u8", CameraStreamMediaType.Live)],
            recording.VideoStreams.Select(s => (s.Position, s.Uri.ToString(), s.MediaType)));
        Assert.Empty(recordings.Lookup("e2").Value.VideoStreams);

        // Each tag is sent as its own PUT with a text body, then a POST to finish, all with the
        // camera token.
        await host.Services.GetRequiredService<ICameraTaggingService>().AddTagsAsync("e1",
            [new CameraTag("EventCategory", "Pursuit"), new CameraTag("CaseNumber", "24-0012")], CancellationToken.None);

        Assert.Equal(
            [("PUT events/e1/tags/EventCategory", """{"text":"Pursuit"}"""), ("PUT events/e1/tags/CaseNumber", """{"text":"24-0012"}"""), ("POST events/e1/tags/finish", "")],
            camera.Requests.TakeLast(3).Select(r => (r.Route, r.Body)));
        Assert.All(camera.Requests.TakeLast(3), r => Assert.Equal("camera-token", r.Authorization));
    }

    [Fact]
    public async Task Recordings_ArePagedIn_AndFollowTheCamerasNotifications()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        // 13 recordings come in pages of ten.
        camera.Reply("GET devices/d1/events", query =>
        {
            // Reads the offset from the query, such as 10 from "?limit=10&offset=10".
            var offset = int.Parse(query.Split("offset=")[1]);
            // Offset 0 returns e0 to e9; offset 10 returns Math.Min(10, 3) = 3 ids, e10 to e12.
            var ids = Enumerable.Range(offset, Math.Min(10, 13 - offset)).Select(i => $$$"""{"id":"e{{{i}}}","video":{}}""");
            return $$"""{"data":[{{string.Join(",", ids)}}],"totalEventsCount":13}""";
        });
        // A Complex notification only carries an id; its details are fetched from the
        // notifications route.
        camera.Reply("GET devices/d1/notifications/n2", """{"type":"EventUpdated","data":{"eventId":"e20"}}""");
        camera.Reply("GET devices/d1/notifications/n3", """{"type":"EventsListUpdated","data":{"eventId":"e20","action":"EventSummaryReady"}}""");
        // The summary's label comes from its EventCategory tag, here "Pursuit".
        camera.Reply("GET events/e20", """{"id":"e20","eventTagList":[{"field":"Officer","text":"7"},{"field":"EventCategory","text":"Pursuit"}],"video":{}}""");
        camera.Reply("GET devices/d1/notifications/n4", """{"type":"EventsListUpdated","data":{"eventId":"e0","action":"EventDeleteReady"}}""");
        await host.ConnectAsync();
        var service = host.CameraService.RecordingService!;
        using var recordings = service.ConnectToRecordings().AsObservableCache();
        var newRecordings = new List<string>();
        // The handlers are attached after the list has loaded, so only notification-driven changes
        // are counted.
        service.NewRecordingReceived += (_, eventId) => newRecordings.Add(eventId);
        var statusChanges = 0;
        service.RecordingStatusChanged += (_, _) => statusChanges++;

        Assert.Equal(13, service.RecordingCount);
        // Two pages are requested: 10 recordings, then the remaining 3.
        Assert.Equal(["?limit=10&offset=0", "?limit=10&offset=10"], camera.Requests.Where(r => r.Route == "GET devices/d1/events").Select(r => r.Query));

        // A new recording first stands as a placeholder, then as the summary the camera reports.
        await camera.NotifyAsync("""{"type":"Complex","category":"NT_Dev","notificationId":"n2"}""");
        await CameraTestHost.UntilAsync(() => recordings.Lookup("e20").HasValue && newRecordings.Count > 0);
        // EventUpdated for an unknown event adds a placeholder and raises NewRecordingReceived
        // with its id.
        Assert.True(recordings.Lookup("e20").Value.IsPlaceholder);
        Assert.Equal(["e20"], newRecordings);

        await camera.NotifyAsync("""{"type":"Complex","category":"NT_Dev","notificationId":"n3"}""");
        await CameraTestHost.UntilAsync(() => !recordings.Lookup("e20").Value.IsPlaceholder);
        // EventSummaryReady fetches GET events/e20 and replaces the placeholder with the summary.
        Assert.Equal("Pursuit", recordings.Lookup("e20").Value.Label);

        // EventDeleteReady is acted on even though this notification has no category.
        await camera.NotifyAsync("""{"type":"Complex","notificationId":"n4"}""");
        await CameraTestHost.UntilAsync(() => !recordings.Lookup("e0").HasValue);
        // e20 added and e0 deleted: 13 + 1 - 1 = 13.
        Assert.Equal(13, service.RecordingCount);

        await camera.NotifyAsync("""{"type":"RecordingStatusUpdate","data":true}""");
        // The recording status notification sets IsRecording and raises RecordingStatusChanged
        // exactly once.
        await CameraTestHost.UntilAsync(() => service.IsRecording && statusChanges > 0);
        Assert.Equal(1, statusChanges);
    }

    [Fact]
    public async Task Recordings_LoadedWhileTheCameraRecords_KeepEachEventOnce_AndTheNewPlaceholder()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        var service = host.CameraService.RecordingService!;
        // The cache is connected before connecting, so it also sees what happens during the list
        // load.
        using var recordings = service.ConnectToRecordings().AsObservableCache();
        camera.Reply("GET devices/d1/notifications/n2", """{"type":"EventUpdated","data":{"eventId":"e20"}}""");
        // A recording starts between the two page requests: the camera reports it while the list
        // loads, and it pushes e9 onto the second page as well.
        camera.Reply("GET devices/d1/events", query =>
        {
            // The second page is answered from offset 9 instead of 10, as if the new recording had
            // shifted the list by one.
            var first = query.EndsWith("offset=0") ? 0 : 9;
            if (first > 0)
            {
                // The notification is sent and awaited inside the page reply, and the reply waits
                // up to ten seconds for e20 to appear before returning.
                camera.NotifyAsync("""{"type":"Complex","category":"NT_Dev","notificationId":"n2"}""").Wait();
                Assert.True(SpinWait.SpinUntil(() => recordings.Lookup("e20").HasValue, 10_000));
            }

            // Page one is e0 to e9 and page two e9 to e12, so e9 comes twice; 13 distinct events
            // plus e20 make the total of 14.
            var ids = Enumerable.Range(first, first > 0 ? 4 : 10).Select(i => $$$"""{"id":"e{{{i}}}","video":{}}""");
            return $$"""{"data":[{{string.Join(",", ids)}}],"totalEventsCount":14}""";
        });

        // Run off the test's context, so the page request may wait for the notification.
        await Task.Run(host.ConnectAsync);

        Assert.Equal(CameraConnectionState.Connected, host.CameraService.State);
        // e9 is counted once and e20 is counted alongside the list, giving 14.
        Assert.Equal(14, service.RecordingCount);
        // Loading the list does not replace the placeholder of the recording that is still in
        // progress.
        Assert.True(recordings.Lookup("e20").Value.IsPlaceholder);
    }

    [Fact]
    public async Task Thumbnails_AreDownloadedOnceWithTheCameraToken()
    {
        await using var host = await CameraTestHost.StartAsync();
        var camera = host.Camera;
        camera.Reply("GET devices/d1/events", $$$"""
            {"data":[{"id":"e1","thumbnail":"{{{camera.ThumbnailUrl("e1.jpg")}}}","video":{}},{"id":"e2","thumbnail":"{{{camera.ThumbnailUrl("e2.jpg")}}}","video":{}}]}
            """);
        // A refresh of e1 returns a different thumbnail address.
        camera.Reply("GET events/e1", $$$"""{"id":"e1","thumbnail":"{{{camera.ThumbnailUrl("other.jpg")}}}","video":{}}""");
        camera.Thumbnail = [1, 2, 3];
        await host.ConnectAsync();
        using var recordings = host.CameraService.RecordingService!.ConnectToRecordings().AsObservableCache();
        var thumbnail = recordings.Lookup("e1").Value.Thumbnail;
        var updates = 0;
        thumbnail.Updated += (_, _) => updates++;

        // A second request made while the first download is running does not start another
        // download.
        thumbnail.RequestThumbnail();
        thumbnail.RequestThumbnail();
        // Only one update is raised for the two requests.
        await CameraTestHost.UntilAsync(() => updates == 1);

        Assert.Equal(new byte[] { 1, 2, 3 }, thumbnail.Thumbnail);
        Assert.False(thumbnail.IsDownloading);
        // The single thumbnail download carried the camera token.
        Assert.Equal(["camera-token"], camera.ThumbnailRequests);

        // A stored image is kept: neither asking again nor a refreshed address downloads it again.
        await recordings.Lookup("e1").Value.RefreshAsync(CancellationToken.None);
        thumbnail.RequestThumbnail();
        // Neither the refresh with a new address nor asking again triggers a second download.
        Assert.Single(camera.ThumbnailRequests);

        // An address the camera cannot serve is asked for once and leaves no image.
        camera.Thumbnail = null;
        // With no image to serve, the download of e2 fails.
        var missing = recordings.Lookup("e2").Value.Thumbnail;
        missing.RequestThumbnail();
        await CameraTestHost.UntilAsync(() => !missing.IsDownloading);
        // Asking again after the failed download does not start another one.
        missing.RequestThumbnail();
        Assert.Null(missing.Thumbnail);
        // One download for e1 and one failed attempt for e2 make two requests.
        Assert.Equal(2, camera.ThumbnailRequests.Count);
    }
}
