/*
 * How strictly a login must confirm permissions with the server. None skips the check, Required
 * always needs a UI login first, and Attempted falls back to a UI login only when needed.
 */
namespace Pelravel.Responder.Core.Login.Permissions;

public enum AuthorisationType
{
    /// <summary>
    /// PIN login with no permission check.
    /// </summary>
    None,

    /// <summary>
    /// Permissions check that requires authorisation first using
    /// UI login, and then gets permissions from server.
    /// </summary>
    Required,

    /// <summary>
    /// Permissions check that attempts authorisation, and then
    /// gets permssions from server. Prompts for UI login if
    /// needed.
    /// </summary>
    Attempted
}
