/*
 * Treats an exception as a lost connection when it is an HttpRequestException, or a
 * ResponderException whose direct inner exception is one; deeper nesting is not examined.
 */
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System.Net.Http;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ExceptionExtensions
{
    public static bool IsNoInternetException(this Exception ex)
    {
        return ex is HttpRequestException ||
               (ex is ResponderException && ex.InnerException is HttpRequestException);
    }
}
