/*
 * Application exception type; IsNoInternetException treats one that directly wraps an
 * HttpRequestException as a lost connection.
 */
namespace Pelravel.Responder.Infrastructure.Util.Exceptions;

public class ResponderException : Exception
{
    public ResponderException()
    {
    }

    public ResponderException(string message)
        : base(message)
    {
    }

    public ResponderException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
