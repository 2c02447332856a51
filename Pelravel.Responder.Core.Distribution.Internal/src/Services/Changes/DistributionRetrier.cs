/*
 * Restarts the processing of inactive distribution changes when the network comes back, through a
 * backoff poller configured by RetryBackoffStrategy. Comms status events start and stop the
 * poller, and each poll hands ProcessInactiveChangesAsync to the session service without awaiting
 * it.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Distribution.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.Internal.Poller;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes
{
    public class DistributionRetrier
        : BaseBackoffPoller
        , IRequiredComponent
        , IDisposable
    {
        private readonly IDistributionChangeService _changeService;
        private readonly ISessionService _sessionService;
        private readonly ICommsStatusManager _commsStatusManager;

        public DistributionRetrier(
            ILogger<DistributionRetrier> logger,
            IDistributionChangeService changeService,
            IUserSessionService sessionService,
            ICommsStatusManager commsStatusManager,
            IOptions<DistributionSettings> settingsOptions)
            : base(logger, sessionService, settingsOptions.Value.RetryBackoffStrategy)
        {
            _changeService = changeService;
            _sessionService = sessionService;
            _commsStatusManager = commsStatusManager;

            // Subscribing here ties the poller to comms status from the start. Dispose
            // unsubscribes, because otherwise the event would keep this instance alive and still
            // calling Start or Stop.
            _commsStatusManager.StatusChanged += OnCommsStatusChanged;
        }

        private void OnCommsStatusChanged(object? source, CommsStatusChange args)
        {
            // Every status other than Connected stops polling, so retries run only while
            // the network is connected.
            if (args.NewStatus == CommsStatus.Connected)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        protected override Task<bool> TryPollAsync(CancellationToken cancellationToken)
        {
            // False is returned at once, before the fired processing finishes, so the result never
            // reflects whether any change succeeded.
            FireAndForgetProcessInactiveChanges();

            return Task.FromResult(false);
        }

        private void FireAndForgetProcessInactiveChanges()
            => _sessionService
                .FireAndForgetInSession(_changeService.ProcessInactiveChangesAsync);

        public new void Dispose()
        {
            _commsStatusManager.StatusChanged -= OnCommsStatusChanged;

            base.Dispose();
        }
    }
}
