/*
 * Creates state-link login forms for a named interface, asking either for a password alone or for
 * both a token and a password.
 */
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public interface IStateLinkAuthenticationFormFactory
{
    /// <summary>
    ///     Creates a form containing just a state link password.
    /// </summary>
    /// <param name="interfaceName">The interface name.</param>
    IStateLinkAuthenticationForm CreatePasswordOnlyForm(string interfaceName);

    /// <summary>
    ///     Creates a form containing state link token, and password.
    /// </summary>
    /// <param name="interfaceName">The interface name.</param>
    IStateLinkAuthenticationForm CreateTokenAndPasswordForm(string interfaceName);
}
