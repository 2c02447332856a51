/*
 * Wraps each request in a log scope that describes the HTTP operation, shaped by LoggingOption. It
 * logs a start entry, then ends with a success entry for 2xx responses, a warning entry for other
 * statuses, or a failure entry carrying the exception when sending throws. Every exception,
 * including cancellation, is rethrown, so the handler never changes the outcome of a request.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class LoggingDelegatingHttpHandler : DelegatingHandler
{
    public HttpLoggingOption LoggingOption { get; set; }

    public LoggingDelegatingHttpHandler(
        ILogger<LoggingDelegatingHttpHandler> logger)
    {
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.HttpOperation(request, LoggingOption).SuppressProperty("HttpMethod").SuppressProperty("Uri"));

        try
        {
            _logger.LogStartOperation("Start http request");
            var response = await base.SendAsync(request, cancellationToken);

            // This inner scope adds the response properties only to the closing entry. The scope
            // is disposed before the response is returned.
            using (_logger.NewScope(s => s.HttpResponse(response)))
            {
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
            throw;
        }
    }

    private readonly ILogger<LoggingDelegatingHttpHandler> _logger;
}
