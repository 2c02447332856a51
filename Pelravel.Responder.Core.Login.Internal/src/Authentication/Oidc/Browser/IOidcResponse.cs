/*
 * Parsed redirect from the identity provider, holding its query string or its error details.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser
{
    public interface IOidcResponse
    {
        string QueryString { get; }
        bool IsError { get; }
        string ErrorCode { get; }
        string ErrorDescription { get; }
        Uri ErrorAdditionalInformationUri { get; }
    }
}
