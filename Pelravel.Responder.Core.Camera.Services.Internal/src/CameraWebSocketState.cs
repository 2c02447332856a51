/*
 * Lists the four phases of a camera websocket connection.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Services
{
    public enum CameraWebSocketState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting
    }
}
