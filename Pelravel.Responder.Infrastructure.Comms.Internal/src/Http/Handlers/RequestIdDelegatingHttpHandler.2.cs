/*
 * Rewrites the correlation header in place on the request before it reaches the inner handlers. A
 * request sent through this handler a second time therefore gets the next attempt number.
 * RemoveGuidAndTryIncrement strips every existing value first and then re-adds one. A false result
 * means nothing was re-added, and SendAsync falls back to a new GUID, so GetValues always finds a
 * header.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers
{
    /// <summary>
    /// Ensures every request carries the x-pelravel-correlation-id header.
    /// Case 1) When the header is missing, a new guid is added.
    /// Case 2) When the header is present, the attempt number appended to the guid is added or incremented.
    /// The resulting header value is used as the request id in the log scope.
    /// </summary>
    public class RequestIdDelegatingHttpHandler : DelegatingHandler
    {
        public static readonly string _xPelravelCorrelationId = "x-pelravel-correlation-id";
        private readonly ILogger<RequestIdDelegatingHttpHandler> _logger;

        public RequestIdDelegatingHttpHandler(ILogger<RequestIdDelegatingHttpHandler> logger)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!request.Headers.TryGetValues(RequestIdDelegatingHttpHandler._xPelravelCorrelationId, out var header))
            {
                AddNewClientId(request);
            }

            else
            {
                // Only the first value is kept; any further values are dropped when the header is
                // removed.
                ICollection<string> headerValues = header.ToList();
                bool shouldLog = RemoveGuidAndTryIncrement(request, headerValues);
                if (!shouldLog)
                {
                    AddNewClientId(request);
                }
            }

            // Reads back the value just written, such as "<guid>-2", to use as the request id.
            string requestId = request.Headers.GetValues(_xPelravelCorrelationId).First();
            using (_logger.NewScope(s => s.RequestId(requestId)))
            {
                return await base.SendAsync(request, cancellationToken);
            }
        }

        private void AddNewClientId(HttpRequestMessage request)
        {
            // Guid.ToString() gives the 36-character hyphenated form, which FirstRetry later
            // recognises by its length.
            request.Headers.Add(_xPelravelCorrelationId, Guid.NewGuid().ToString());
        }

        private bool RemoveGuidAndTryIncrement(HttpRequestMessage request, ICollection<string> header)
        {
            request.Headers.Remove(_xPelravelCorrelationId);
            bool shouldLog;
            string headerValue = header.First();

            if (FirstRetry(headerValue))
            {
                headerValue += "-1";
                request.Headers.Add(_xPelravelCorrelationId, headerValue);
                shouldLog = true;
            }
            else
            {
                shouldLog = TryIncrement(request, headerValue);
            }

            return shouldLog;
        }

        /// <summary>
        /// Any 36-character value counts, whether or not it is a GUID.
        /// </summary>
        private bool FirstRetry(string headerValue)
        {
            return headerValue.Length == 36;
        }

        private bool TryIncrement(HttpRequestMessage request, string headerValue)
        {
            var shouldLog = false;
            // For example, "<guid>-3" splits at the last hyphen into "3", which parses to 4 and
            // becomes "<guid>-4". A trailing hyphen, or no hyphen at all, skips the parse and
            // returns false.
            int index = headerValue.LastIndexOf('-');
            if (index >= 0 && index < headerValue.Length - 1)
            {
                string attemptString = headerValue.Substring(index + 1);

                try
                {
                    // A non-numeric suffix such as "abc", or one beyond int.MaxValue, throws here;
                    // the catch turns that into false so that the caller adds a new GUID.
                    var iteration = int.Parse(attemptString);
                    iteration += 1;
                    string newCorrelationIdHeader = headerValue.Substring(0, index) + "-" + iteration;

                    request.Headers.Add(_xPelravelCorrelationId, newCorrelationIdHeader);
                    shouldLog = true;
                }
                catch
                {
                    shouldLog = false;
                }
            }

            return shouldLog;
        }
    }
}
