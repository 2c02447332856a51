/*
 * Reports the outcome of each request to the shared comms status manager, according to
 * UpdateOption. With Never, requests pass through untouched. A 401 response never changes the
 * status. Exceptions other than cancellation report a comms error only under Always, and
 * every exception is rethrown.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class CommsStatusDelegatingHttpHandler : DelegatingHandler
{
    public UpdateCommsStatusOption UpdateOption { get; set; }

    public CommsStatusDelegatingHttpHandler(
        ILogger<CommsStatusDelegatingHttpHandler> logger,
        ICommsStatusManager statusManager)
    {
        _logger = logger;
        _statusManager = statusManager;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (UpdateOption == UpdateCommsStatusOption.Never)
        {
            return await base.SendAsync(request, cancellationToken);
        }

        try
        {
            var response = await base.SendAsync(request, cancellationToken);
            // With OnlyIfSuccess, only 2xx responses report Success. With any other option,
            // every non-401 response does, so a 500 counts as Success.
            if (response.IsSuccessStatusCode || UpdateOption != UpdateCommsStatusOption.OnlyIfSuccess)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _logger.LogWarning("Received Unauthorized response from server, not updating existing comms status {commsStatus}",
                        _statusManager.Status);
                }
                else
                {
                    _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Success);
                }
            }

            return response;
        }
        catch (OperationCanceledException)
        {
            // Because this catch comes first, cancellation never reaches the filtered catch and is
            // never reported as a comms error.
            throw;
        }
        catch when (UpdateOption == UpdateCommsStatusOption.Always)
        {
            _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
            throw;
        }
    }

    private readonly ILogger<CommsStatusDelegatingHttpHandler> _logger;
    private readonly ICommsStatusManager _statusManager;
}
