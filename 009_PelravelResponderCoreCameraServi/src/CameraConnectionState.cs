/*
 * Connection lifecycle states; the extension counts Disconnected, Disconnecting and Error as
 * disconnected, while Connecting and Connected are not.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public enum CameraConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    Error,
}

public static class CameraConnectionStateExtensions
{
    public static bool IsDiconnectedState(this CameraConnectionState state) => state is CameraConnectionState.Disconnected or CameraConnectionState.Error or CameraConnectionState.Disconnecting;
}
