/*
 * Runs a derived class's work fire-and-forget inside the user session, where each new request
 * cancels the one still running before it. RunInSession makes a fresh request token and hands the
 * work to the session service, which links it with a session token so either one can stop the run.
 * DoRunAsync calls Prepare first and runs ExecuteAsync only when Prepare returns true.
 * Cancellation and other exceptions go to the derived handlers instead of escaping the background
 * task. Dispose cancels and releases the current source.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord;

public abstract class BaseCancellableTask<TInput>
{
    private readonly Microsoft.Extensions.Logging.ILogger<BaseCancellableTask<TInput>> _logger;
    private readonly IUserSessionService _sessionService;
    /// <summary>
    /// Holds only the latest request's source; it is replaced on every RunInSession call and set to
    /// null by Dispose.
    /// </summary>
    private CancellationTokenSource? _requestCancellationSource;

    /// <summary>
    /// Guards _requestCancellationSource and is protected so derived classes can share the same
    /// lock.
    /// </summary>
    protected object Lock { get; } = new();

    public BaseCancellableTask(Microsoft.Extensions.Logging.ILogger<BaseCancellableTask<TInput>> logger, IUserSessionService sessionService)
    {
        _logger = logger;
        _sessionService = sessionService;
    }

    protected void RunInSession(TInput input)
    {
        var requestToken = NewRequestCancellationToken();
        RunInSession(input, requestToken);
    }

    private void RunInSession(TInput input, CancellationToken requestToken) => _sessionService.FireAndForgetInSession(async sessionToken =>
    {
        // The linked token fires when either a newer request or the session cancels; the using
        // disposes the link once the run ends.
        using var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(requestToken, sessionToken);
        await DoRunAsync(input, linkedSource.Token);
    });

    private async Task DoRunAsync(TInput input, CancellationToken token)
    {
        if (Prepare(input))
        {
            // The cancellation catch must stay before the general one, since
            // OperationCanceledException is an Exception and would otherwise reach TaskException.
            try
            {
                await ExecuteAsync(input, token);
            }
            catch (OperationCanceledException ex)
            {
                TaskCancelled(ex, input);
            }
            catch (Exception ex)
            {
                TaskException(ex, input);
            }
        }
    }

    protected abstract bool Prepare(TInput searchText);

    protected abstract Task ExecuteAsync(TInput input, CancellationToken token);

    protected abstract void TaskCancelled(OperationCanceledException ex, TInput input);

    protected abstract void TaskException(Exception ex, TInput input);

    private CancellationToken NewRequestCancellationToken()
    {
        lock (Lock)
        {
            // Cancelling the previous source before replacing it lets an earlier, still-running
            // call see its token cancelled.
            _requestCancellationSource?.Cancel();
            _requestCancellationSource = new CancellationTokenSource();
            return _requestCancellationSource.Token;
        }
    }

    public virtual void Dispose()
    {
        lock (Lock)
        {
            _requestCancellationSource?.Cancel();
            _requestCancellationSource?.Dispose();
            _requestCancellationSource = null;
        }
    }
}
