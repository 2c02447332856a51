/*
 * Lists the sign-in states that the StateLink authentication service reports through
 * StatusUpdated.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public enum StateLinkAuthenticationStatus
{
    NotAuthenticated,
    InProgress,
    Authenticated,
    Error,
}
