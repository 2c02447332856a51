/*
 * Reports the outcome of each HTTP call to ICommsStatusManager according to UpdateOption, which
 * HttpHandlerFactory sets after resolving the handler. A response marks comms Successful unless it
 * is a 401. A thrown exception other than cancellation can mark them Failed.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class CommsStatusDelegatingHttpHandler : DelegatingHandler

{
    private readonly ILogger<CommsStatusDelegatingHttpHandler> _logger;
    private readonly ICommsStatusManager _statusManager;

    public CommsStatusDelegatingHttpHandler(
        ILogger<CommsStatusDelegatingHttpHandler> logger,
        ICommsStatusManager statusManager)
    {
        _logger = logger;
        _statusManager = statusManager;
    }

    public UpdateCommsStatusOption UpdateOption { get; set; }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (UpdateOption == UpdateCommsStatusOption.NoUpdate)
        {
            return await base.SendAsync(request, cancellationToken);
        }

        try
        {
            var response = await base.SendAsync(request, cancellationToken);

            // Example: with UpdateOnSuccessAndFailures a 503 still counts as Successful because
            // the server answered; only UpdateOnlyOnSuccess requires a success code.
            if (response.IsSuccessStatusCode || UpdateOption != UpdateCommsStatusOption.UpdateOnlyOnSuccess)
            {
                // A 401 leaves the current status untouched and is only logged.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _logger.LogWarning("Received Unauthorized response from server, not updating existing comms status {commsStatus}", _statusManager.Status);
                }
                else
                {
                    // server is up and we can connect
                    _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Successful);
                }
            }

            return response;
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception) when (UpdateOption == UpdateCommsStatusOption.UpdateOnSuccessAndFailures)
        {
            // we can't connect
            _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Failed);
            throw;
        }
    }
}
