/*
 * Classifies an exception as a connectivity failure when it is an HttpRequestException itself or a
 * ResponderException whose direct inner exception is one. Deeper nesting and other wrappers are
 * not inspected.
 */
using Pelravel.Responder.Infrastructure.Util.Exceptions;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class ExceptionExtensions
{
    public static bool IsNoInternetException(this Exception ex) => 
        ex is HttpRequestException ||
        (ex is ResponderException && ex.InnerException is HttpRequestException);
}
