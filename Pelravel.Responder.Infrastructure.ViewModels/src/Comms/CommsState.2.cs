/*
 * Connection states; None comes first, so it is the enum's default value.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Comms;

public enum CommsState
{
    None,
    Connected,
    Disconnected,
    NotAuthenticated
}
