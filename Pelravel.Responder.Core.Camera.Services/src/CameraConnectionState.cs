/*
 * Connection lifecycle states; the extension counts NotInitialized, DisconnectingUserRequested and
 * DisconnectedWithError as disconnected, while Connecting and Connected are not.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public enum CameraConnectionState
{
    NotInitialized,
    Connecting,
    Connected,
    DisconnectingUserRequested,
    DisconnectedWithError,
}

public static class CameraConnectionStateExtensions
{
    public static bool IsDisconnectedState(this CameraConnectionState state) => state is CameraConnectionState.NotInitialized or CameraConnectionState.DisconnectedWithError or CameraConnectionState.DisconnectingUserRequested;
}
