/*
 * Reads an authorization redirect's query string and exposes the standard OAuth error fields from
 * it. The query is parsed once, in the constructor, into a name/value collection. The error
 * properties only look values up in that collection, and the raw text is still available through
 * QueryString.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using System.Web;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;

public class OidcResponse : IOidcResponse
{
    private const string ErrorCodeParameter = "error";
    private const string ErrorDescriptionParameter = "error_description";
    private const string ErrorUriParameter = "error_uri";
    private readonly string _queryString;
    private readonly System.Collections.Specialized.NameValueCollection _queryParameters;

    public OidcResponse(Uri uri)
        : this(uri.Query)
    {
    }

    public OidcResponse(string queryString)
    {
        _queryString = queryString;
        _queryParameters = HttpUtility.ParseQueryString(queryString);
    }

    public string QueryString => _queryString;

    /// <summary>
    /// This is true even when the parameter is present with an empty value: for "error=" the lookup
    /// returns "" rather than null, so IsError is true.
    /// </summary>
    private bool HasParameter(string name) => _queryParameters.Get(name) != null;

    private string? GetParameter(string name) => _queryParameters.Get(name);

    public bool IsError => HasParameter(ErrorCodeParameter);

    public string? ErrorCode => GetParameter(ErrorCodeParameter);

    public string? ErrorDescription => GetParameter(ErrorDescriptionParameter);

    public Uri? ErrorAdditionInformationUri
    {
        get
        {
            var value = GetParameter(ErrorUriParameter);
            // new Uri(string) accepts only an absolute URI, so a relative or malformed error_uri
            // value throws here instead of returning null.
            return value is not null ? new Uri(value) : null;
        }
    }
}
