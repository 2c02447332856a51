/*
 * Checks that notification JSON read through JsonSerialize comes back as the concrete class named
 * by its "type" field. The category, notification id and data fields must be filled in on the
 * concrete class, whether the JSON is read as WSNotificationBase or DeviceNotification.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Infrastructure.Util.Json;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

public class CameraNotificationTests
{
    [Fact]
    public void SocketAndDeviceNotifications_AreReadAsTheClassTheirTypeNames()
    {
        // Each JSON is read through its base type, so a passing IsType shows the "type" value
        // alone picked the subclass.
        var complex = JsonSerialize.DeserializeObject<WSNotificationBase>("""{"type":"Complex","category":"NT_Login","notificationId":"n1"}""");
        var recording = JsonSerialize.DeserializeObject<WSNotificationBase>("""{"type":"RecordingStatusUpdate","data":true}""");
        var liveView = JsonSerialize.DeserializeObject<WSNotificationBase>("""{"type":"LiveviewStatusUpdate","data":"Started"}""");
        // The nested "data" object is read into Data, and its "action" string becomes the matching
        // enum member.
        var listUpdated = JsonSerialize.DeserializeObject<DeviceNotification>("""{"type":"EventsListUpdated","data":{"eventId":"e1","action":"EventDeleteReady"}}""");

        var login = Assert.IsType<WSNotificationComplex>(complex);
        // Comparing a tuple checks the category and the id in one assertion and reports both on a
        // mismatch.
        Assert.Equal((WSCategoryComplexEnum.NT_Login, "n1"), (login.Category, login.NotificationId));
        Assert.True(Assert.IsType<WSNotificationRecordingStatusUpdate>(recording).Data);
        Assert.Equal(LiveviewStatusUpdateNotificationEnum.Started, Assert.IsType<WSNotificationLiveviewStatusUpdate>(liveView).Data);
        Assert.Equal(DeviceNotificationEventsListUpdatedDataAction.EventDeleteReady, Assert.IsType<DeviceNotificationEventsListUpdated>(listUpdated).Data.Action);
    }
}
