/*
 * Callback contract through which a browser turns a redirect into a response and reports that
 * sign-in completed, failed or was cancelled.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser
{
    public interface IOidcRedirectHandler
    {
        IOidcResponse CreateResponse(Uri redirectUri);
        IOidcResponse CreateResponse(string redirectQueryParameters);
        void AuthenticationComplete(IOidcResponse response);
        void AuthenticationError(Exception ex);
        void AuthenticationCancelled();
    }
}
