namespace Pelravel.Responder.Search.Services.Models;

/// <summary>
/// Indicates what the user is currently authenticating with
/// </summary>
public enum StateLinkAuthenticationStatus
{
    NotAuthenticated,
    InProgress,
    Authenticated,
    Error
}
