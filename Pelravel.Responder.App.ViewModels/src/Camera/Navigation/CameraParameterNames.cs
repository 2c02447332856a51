/*
 * Holds the navigation keys for handing a recording, a device or a recording event id to camera
 * screens.
 */
namespace Pelravel.Responder.App.ViewModels.Camera.Navigation;

public static class CameraParameterNames
{
    public const string Recording = "Recording";
    public const string Device = "Device";
    public const string RecordingEventId = "RecordingEventId";
}
