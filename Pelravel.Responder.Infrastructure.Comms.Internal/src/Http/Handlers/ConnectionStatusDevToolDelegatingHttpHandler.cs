/*
 * Makes every request fail with HttpRequestException while the shared ConnectionValidator reports
 * the connection as invalid, and otherwise passes the request on unchanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class ConnectionStatusDevToolDelegatingHttpHandler : DelegatingHandler
{
    public ConnectionStatusDevToolDelegatingHttpHandler(
        ILogger<ConnectionStatusDevToolDelegatingHttpHandler> logger,
        ConnectionValidator connectionValidator)
    {
        _logger = logger;
        _connectionValidator = connectionValidator;
    }

    protected override Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (_connectionValidator.IsConnectionValid)
        {
            return base.SendAsync(request, cancellationToken);
        }

        // This class is for simulating no comms for dev tool purposes only
        _logger.LogWarning("Simulating no comms - ensure this is intentional");
        // This throws the exception type that HttpClient raises for network failures, so outer
        // handlers and callers take their usual no-comms path. Because the method isn't async, the
        // exception is thrown directly from SendAsync rather than through a faulted task.
        throw new HttpRequestException("Dev tool - simulating no comms");
    }

    private readonly ILogger<ConnectionStatusDevToolDelegatingHttpHandler> _logger;
    private readonly ConnectionValidator _connectionValidator;
}
