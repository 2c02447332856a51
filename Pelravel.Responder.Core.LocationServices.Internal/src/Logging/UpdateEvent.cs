/*
 * Enumeration of four update event kinds, declared in the logging namespace.
 */
namespace Pelravel.Responder.Core.LocationServices.Internal.Logging;


public enum UpdateEvent
{
    Timer,
    LocationUpdate,
    PolicyUpdate,
    WebSocketConnect
}
