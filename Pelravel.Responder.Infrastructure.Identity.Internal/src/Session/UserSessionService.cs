/*
 * Forwards the session's start and end hooks to every session-aware component through the
 * notifier. Components learn of a start once the status is Started. They learn of an end after the
 * token is cancelled but before running tasks are awaited.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Session;

public class UserSessionService : BaseSessionService, IUserSessionService
{
    private readonly ISessionAwareNotifier _sessionAwareNotifier;

    public UserSessionService(ILogger<UserSessionService> logger, ISessionAwareNotifier sessionAwareNotifier) : base(logger)
    {
        _sessionAwareNotifier = sessionAwareNotifier;
    }

    protected override void SessionStarting() => _sessionAwareNotifier.NotifySessionStarting();

    protected override void SessionEnding() => _sessionAwareNotifier.NotifySessionEnding();
}
