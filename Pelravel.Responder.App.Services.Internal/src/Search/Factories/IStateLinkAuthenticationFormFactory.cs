/*
 * Creates authentication forms for a named interface, either password-only or token plus password.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface IStateLinkAuthenticationFormFactory
{
    IStateLinkAuthenticationForm CreatePasswordOnlyForm(string interfaceName);
    
    IStateLinkAuthenticationForm CreateTokenAndPasswordForm(string interfaceName);
}
