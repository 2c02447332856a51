/*
 * Application exception type with the three standard constructors; IsNoInternetException treats it
 * as a network failure when its inner exception is an HttpRequestException.
 */
namespace Pelravel.Responder.Infrastructure.Util.Exceptions;

public class ResponderException : Exception
{
    public ResponderException()
    {
    }

    public ResponderException(string message) : base(message)
    {
    }

    public ResponderException(string message, Exception innerException) : base(message, innerException)
    {
    }

}
