/*
 * CAD connection state, with Unknown as the zero default.
 */
namespace Pelravel.Responder.App.Services.Cad.Services;

public enum CadStatus
{
    Unknown = 0,
    Connected,
    Reconnecting,
    Disconnected
}
