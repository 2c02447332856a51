/*
 * Wraps an OIDC redirect's query string and parses it once into a name/value collection. It
 * exposes the raw string along with the standard error, error_description and error_uri values. A
 * response counts as an error only when an error parameter is present, and each error property is
 * null when its parameter is absent.
 */
using System.Collections.Specialized;
using System.Web;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class OidcResponse : IOidcResponse
{
    private const string ErrorCodeParameter = "error";
    private const string ErrorDescriptionParameter = "error_description";
    private const string ErrorUriParameter = "error_uri";

    private readonly string _queryString;
    private readonly NameValueCollection _queryParameters;

    public OidcResponse(Uri uri)
        : this(uri.Query)
    {
        
    }
    
    public OidcResponse(string queryString)
    {
        _queryString = queryString;
        // ParseQueryString skips a leading '?', so the Uri.Query form from the other constructor,
        // such as "?code=x&state=y", parses the same as "code=x&state=y".
        _queryParameters = HttpUtility.ParseQueryString(queryString);
    }

    public string QueryString => _queryString;
  
    private bool HasParameter(string name)
    {   
        return _queryParameters.Get(name) != null;
    }

    private string? GetParameter(string name)
    {
        return _queryParameters.Get(name);
    }
  
    public bool IsError => HasParameter(ErrorCodeParameter);

    public string? ErrorCode => GetParameter(ErrorCodeParameter);

    public string? ErrorDescription => GetParameter(ErrorDescriptionParameter);

    /// <summary>
    /// new Uri throws UriFormatException when error_uri is not an absolute URI.
    /// </summary>
    public Uri? ErrorAdditionalInformationUri => 
        GetParameter(ErrorUriParameter) is { } errorUri ? new Uri(errorUri) : null;
}
