using System.Net;

namespace Pelravel.Responder.Infrastructure.Comms.Http
{
    public static class HttpStatusCodeExtensions
    {
        public static bool IsPersistentFailure(this HttpStatusCode statusCode)
        {
            // either resource is not available, or unsuccessful reply
            return statusCode == HttpStatusCode.NoContent
                   || statusCode == HttpStatusCode.Gone;
        }

        public static bool IsError(this int statusCode)
        {
            return statusCode >= 400;
        }

        public static bool IsSuccess(this int statusCode)
        {
            return statusCode is >= 200 and <= 299;
        }

        public static bool IsError(this HttpStatusCode statusCode)
        {
            return IsError((int)statusCode);
        }
        
        public static bool IsRetryable(this HttpStatusCode statusCode)
        {
            // retryable status codes : 401 (token expired), 408 (timeout) or any status code outside the 4xx range
            return statusCode == HttpStatusCode.Unauthorized
                   || statusCode == HttpStatusCode.RequestTimeout
                   || ((int)statusCode < 400 || (int)statusCode > 499);
        }
    }
}
