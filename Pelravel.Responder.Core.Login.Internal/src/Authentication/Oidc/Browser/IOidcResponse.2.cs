/*
 * Parsed OIDC redirect response: the raw query string, or an error code, a description and a link
 * to more detail.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

public interface IOidcResponse
{
    string QueryString { get; }
    
    bool IsError { get; }
    
    string ErrorCode { get; }

    string ErrorDescription { get; }

    Uri ErrorAdditionInformationUri { get; }
}
