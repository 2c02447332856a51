/*
 * Runs a background poll loop that calls TryPollAsync until it returns true or the backoff
 * strategy's intervals run out. ExecuteAsync wraps the loop so that cancellation and failures are
 * logged and never escape the background runner.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Base;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Poller;

public abstract class BaseBackoffPoller : BaseBackgroundOperationRunner
{
    private readonly ILogger<BaseBackoffPoller> _logger;
    private readonly IBackoffStrategy _backoffStrategy;

    protected BaseBackoffPoller(
        ILogger<BaseBackoffPoller> logger,
        IUserSessionService sessionService,
        IBackoffStrategy backoffStrategy) : base(sessionService)
    {
        _logger = logger;
        _backoffStrategy = backoffStrategy;
    }

    public bool IsPolling => IsStarted;

    protected sealed override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Starting connection polling");

            await PollWithBackoffAsync(cancellationToken);

            _logger.LogInformation("Connection polling complete");
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Connection polling cancelled");
            // expected
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Connection polling error");
        }
    }

    protected abstract Task<bool> TryPollAsync(CancellationToken cancellationToken);

    /// <summary>
    /// The first poll happens before any wait, and no poll follows the last wait. Example with
    /// intervals of 1s, 2s and 4s where every poll returns false: poll, wait 1s, poll, wait 2s,
    /// poll, wait 4s, then return, for three polls in all. An empty interval sequence means no poll
    /// at all.
    /// </summary>
    private async Task PollWithBackoffAsync(CancellationToken cancellationToken)
    {
        var intervals = _backoffStrategy.GetIntervals();

        foreach (var interval in intervals)
        {
            if (await TryPollAsync(cancellationToken))
            {
                break;
            }
            else
            {
                _logger.LogInformation("Waiting before poll retry {Interval}", interval);
                await Task.Delay(interval, cancellationToken);
            }
        }
    }
}
