/*
 * Exceptions that carry a failed HTTP reply: the status code, the raw body and the headers, plus a
 * decoded result object in the generic form.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Comms.GatewayResponse
{
    public class ApiException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public string Response { get; private set; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; private set; }

        /// <summary>
        /// The message gets the status and at most the first 512 characters of the body appended,
        /// or "(null)" when there is no body; a 2000-character body adds only its first 512.
        /// </summary>
        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + ((response == null) ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = (HttpStatusCode)statusCode;
            Response = response;
            Headers = headers;
        }

        public override string ToString()
        {
            // Puts the full, untruncated response body ahead of the base exception text.
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }

    public class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }


}
