/*
 * Wraps an HTTP reply's status code and headers, and the generic subclass adds the decoded result.
 * Header lookups go through GetHeaderValues, which yields an empty sequence for an absent name.
 * GetHeaderValue keeps only the first value, so ETag and Expires come back null when the header is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Comms.GatewayResponse
{
    public class SwaggerResponse
    {
        /// <summary>
        /// These names are public mutable statics, so changing one alters the lookups of every
        /// instance.
        /// </summary>
        public static string ETagHeaderName = "ETag";
        public static string ExpiresHeaderName = "Expires";

        public int StatusCode { get; private set; }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; private set; }

        public SwaggerResponse(int statusCode, IReadOnlyDictionary<string, IEnumerable<string>> headers)
        {
            StatusCode = statusCode;
            Headers = headers;
        }

        public string GetETag()
        {
            return GetHeaderValue( ETagHeaderName );
        }

        public DateTimeOffset? GetExpires()
        {
            return ParseDateTimeOffset(GetHeaderValue(ExpiresHeaderName));
        }

        private string GetHeaderValue(string header)
        {
            return GetHeaderValues(header).FirstOrDefault();
        }

        private IEnumerable<string> GetHeaderValues(string header)
        {
            // TryGetValue matches names with the supplied dictionary's own comparer, and Headers
            // must not be null at this point.
            if (!Headers.TryGetValue(header, out var headerValues))
                return  Enumerable.Empty<string>();
                

            return headerValues;
        }

        private static DateTimeOffset? ParseDateTimeOffset(string s)
        {
            // A null or unparseable Expires value gives null instead of throwing.
            if (!DateTimeOffset.TryParse(s, out var dateTimeOffset))
                return null;

            return dateTimeOffset;
        }
    }

    public class SwaggerResponse<TResult> : SwaggerResponse
    {
        public TResult Result { get; private set; }

        public SwaggerResponse(int statusCode, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result)
            : base(statusCode, headers)
        {
            Result = result;
        }
    }
}
