/*
 * Wraps each outgoing HTTP request in a log scope describing the operation and logs its start. It
 * then logs the end as a success, a warning or a failure, depending on the response status or on
 * an exception. The request's method and URI are suppressed from the operation scope. A nested
 * scope adds the response details only while the end entry is written.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers
{
    public class LoggingDelegatingHttpHandler : DelegatingHandler
    {
        private readonly ILogger<LoggingDelegatingHttpHandler> _logger;

        public LoggingDelegatingHttpHandler(ILogger<LoggingDelegatingHttpHandler> logger)
        {
            _logger = logger;
        }

        public HttpLoggingOption LoggingOption { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (_logger.NewScope(s => s.HttpOperation(request, LoggingOption).SuppressProperty("HttpMethod")
                                          .SuppressProperty("Uri")))
            {
                try
                {
                    _logger.LogStartOperation("Start http request");

                    HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
                    using (_logger.NewScope((ILogScope s) => s.HttpResponse(response)))
                    {
                        // IsSuccessStatusCode covers 200-299; anything else, such as 404, is only
                        // logged as a warning, and the response is still returned to the caller.
                        if (response.IsSuccessStatusCode)
                        {
                            _logger.LogEndOperationSuccess("Received successful http response {httpStatusMessage}", response.StatusCode);
                        }
                        else
                        {
                            _logger.LogEndOperationWarning("Received error http response {httpStatusMessage}", response.StatusCode);
                        }
                    }

                    return response;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "error in http request");
                    // Failures from inner handlers, cancellation included, are logged and then
                    // rethrown unchanged, so callers see the original exception and stack.
                    throw;
                }
            }
        }
    }
}
