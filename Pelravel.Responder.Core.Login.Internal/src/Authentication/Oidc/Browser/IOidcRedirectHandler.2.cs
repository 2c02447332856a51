/*
 * Receives the outcome of an OIDC browser round trip: it builds a response from a redirect URI or
 * from a raw query string, and is told of completion, error or cancellation.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

public interface IOidcRedirectHandler
{
    IOidcResponse CreateResponse(Uri redirectUri);

    IOidcResponse CreateResponse(string redirectQueryParameters);

    void AuthenticationComplete(IOidcResponse response) ;

    void AuthenticationError(Exception ex);

    void AuthenticationCancelled();
}
