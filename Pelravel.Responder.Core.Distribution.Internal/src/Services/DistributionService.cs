/*
 * Connects incoming web-socket distribution messages and comms connectivity to change processing.
 * When a DistributionChangesResponse arrives, its payloads are converted to change details, stored
 * through the change service and used to advance the latest indexes, all inside a user session,
 * and then processing of inactive changes is started in the background. The same background
 * processing is started whenever comms status becomes Connected. Errors in the message handler and
 * in background processing are logged and not rethrown, so neither the streaming callback nor the
 * fire-and-forget task ends with an exception.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Extensions;
using Pelravel.Responder.Core.Distribution.Internal.Services.Changes;
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Services
{
    public class DistributionService : IRequiredComponent
    {
        private readonly ILogger<DistributionService> _logger;
        private readonly IDistributionChangeService _changeService;
        private readonly IDistributionIndexService _indexService;

        private readonly IUserSessionService _sessionService;

        public DistributionService(ILogger<DistributionService> logger,
                                   IDistributionChangeService changeService,
                                   IDistributionIndexService indexService,
                                   IStreamingResponseRegister streamingResponseRegister,
                                   IUserSessionService sessionService,
                                   ICommsStatusManager commsStatusManager)
        {
            _logger = logger;
            _changeService = changeService;
            _indexService = indexService;
            _sessionService = sessionService;

            // Both subscriptions are made in the constructor, so messages and status changes can
            // arrive as soon as the instance exists.
            streamingResponseRegister
                .RegisterForResponse<DistributionChangesResponse>(OnWebSocketDistributionChangesAsync);

            commsStatusManager.StatusChanged += OnCommsStatusChanged;
        }

        private async Task OnWebSocketDistributionChangesAsync(DistributionChangesResponse response, CancellationToken cancellationToken)
        {
            try
            {
                // Storing is awaited before processing is started, so a processing run triggered
                // by this message starts after the new changes were added.
                await _sessionService.RunInSessionAsync(
                    _ => AddChangesFromWebSocketAsync(response),
                    true);

                // Started only after adding succeeded; if adding throws, the catch below logs it
                // and this message starts no processing run.
                FireAndForgetProcessInactiveChanges();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error adding distribution changes");
            }
        }

        private async Task AddChangesFromWebSocketAsync(DistributionChangesResponse response)
        {
            // Converted once so the same list is logged, stored and used for the index update.
            var changeList = response.Payloads.Select(c => c.ToChangeDetails()).ToList();
            using (_logger.NewScope(s => s.DistributionChanges(changeList)))
            {
                _logger.LogStartOperation("Adding distribution changes from web socket");

                try
                {
                    // Changes are stored before indexes advance, so if storing throws the latest
                    // indexes keep their previous values.
                    await _changeService.AddChangesAsync(changeList);
                    await _indexService.UpdateIndexesAsync(changeList);

                    _logger.LogEndOperationSuccess("Added distribution changes from web socket");
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to add distribution changes from websocket");
                    throw;
                }
            }
        }

        private void OnCommsStatusChanged(object? source, CommsStatusChange args)
        {
            // Only a transition to Connected starts processing; every other status is ignored.
            if (args.NewStatus == CommsStatus.Connected)
            {
                FireAndForgetProcessInactiveChanges();
            }
        }

        private void FireAndForgetProcessInactiveChanges()
        {
            _sessionService.FireAndForgetInSession(ProcessInactiveChangesAsync);
        }

        private async Task ProcessInactiveChangesAsync(CancellationToken cancellationToken)
        {
            using (_logger.NewScope(s => s.Operation(CommsOperation.DistributionChanges)))
            {
                _logger.LogStartOperation("Starting processing inactive distribution changes");

                try
                {
                    await _changeService.ProcessInactiveChangesAsync(cancellationToken);
                    _logger.LogEndOperationSuccess("Completed processing inactive distribution changes");
                }
                catch (Exception ex)
                {
                    // Not rethrown because this runs fire-and-forget; the log entry is the only
                    // record of the failure.
                    _logger.LogEndOperationFailure(ex, "Error processing inactive distribution changes");
                }
            }

        }
    }
}
