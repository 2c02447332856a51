/*
 * Connectivity poller that keeps asking IConnectionChecker whether a connection is available and
 * stops at the first positive answer. It waits between attempts according to
 * ConnectivityPollBackoffStrategy from CommsStatusSettings. CommsStatusManager drives it through
 * ICommsStatusPoller.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Poller;

public class BackoffCommsStatusPoller : BaseBackoffPoller, ICommsStatusPoller
{
    private readonly IConnectionChecker _connectionChecker;

    public BackoffCommsStatusPoller(
        ILogger<BackoffCommsStatusPoller> logger,
        IConnectionChecker connectionChecker,
        IOptions<CommsStatusSettings> settingsOptions,
        IUserSessionService userSessionService)
        : base(logger, userSessionService, settingsOptions.Value.ConnectivityPollBackoffStrategy)
    {
        _connectionChecker = connectionChecker;
    }

    /// <summary>
    /// A true result ends the poll loop in the base class.
    /// </summary>
    protected override Task<bool> TryPollAsync(CancellationToken cancellationToken)
    {
        return _connectionChecker.IsConnectionAvailableAsync(cancellationToken);
    }

    /// <summary>
    /// The explicit interface members forward to the base runner's Start and Stop.
    /// </summary>
    void ICommsStatusPoller.Start()
    {
        Start();
    }

    void ICommsStatusPoller.Stop()
    {
        Stop();
    }
}
