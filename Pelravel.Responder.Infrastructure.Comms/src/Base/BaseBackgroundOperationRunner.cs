using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Comms.Base;

/// <summary>
/// Base class for implementing background operations.
/// </summary>
public abstract class BaseBackgroundOperationRunner : IDisposable
{
    private readonly IUserSessionService _sessionService;

    private readonly object _lock = new();
    private CancellationTokenSource? _cancellationTokenSource;
    private bool _started;

    /// <summary>
    /// Executes the background operation.
    /// The cancellation token is the operation token if running outside a session or a linked token from both the operation and the session if running inside a session.
    /// In either case the implementation must not attempt to use ExecuteInSession() since it already runs inside a session which would be disconnected at log out.
    /// </summary>
    protected abstract Task ExecuteAsync(CancellationToken cancellationToken);

    protected BaseBackgroundOperationRunner(IUserSessionService sessionService)
    {
        _sessionService = sessionService;
    }

    public bool IsStarted
    {
        get
        {
            lock (_lock)
                return _started;
        }
    }

    public void Start()
    {
        var start = false;
        CancellationToken operationCancellationToken = default;

        lock (_lock)
        {
            if (!_started)
            {
                _started = true;
                _cancellationTokenSource = new();
                operationCancellationToken = _cancellationTokenSource.Token;
                start = true;
            }
        }

        if (start)
            FireAndForgetInSession(operationCancellationToken);
    }

    private void FireAndForgetInSession(CancellationToken operationCancellationToken)
    {
        // The runner must run within the session or it will be disconnected when logged out.
        _sessionService.FireAndForgetInSession(cancellationToken =>
        {
            // Link both the operation and session tokens to create an operation token that is cancelled when logged out.
            var sessionCancellationToken = cancellationToken;
            var runningCancellationToken = sessionCancellationToken.CreateTokenLinkedWith(operationCancellationToken);
            return ExecuteAsync(runningCancellationToken);
        }, true);
    }

    public void Stop()
    {
        var stop = false;
        CancellationTokenSource? cancellationTokenSource = null;

        lock (_lock)
        {
            if (_started)
            {
                cancellationTokenSource = _cancellationTokenSource;
                stop = true;
                _started = false;
                _cancellationTokenSource = null;
            }
        }

        if (stop)
            cancellationTokenSource!.Cancel();
    }

    public void Dispose()
    {
        Stop();
    }
}
