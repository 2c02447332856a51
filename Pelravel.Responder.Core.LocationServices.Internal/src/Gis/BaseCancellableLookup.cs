using System;
using System.Threading;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis;

/// <summary>
/// A base class which is able to store and cancel consecutive operations.
/// </summary>
public abstract class BaseCancellableLookup : IDisposable
{
    private readonly object _requestCancellationLock;
    private CancellationTokenSource? _requestCancellationSource;

    protected BaseCancellableLookup()
    {
        _requestCancellationLock = new object();
    }

    /// <summary>
    /// Cancels the operation signified by the current cancellation token and creates a new cancellation token for a
    /// new operation.
    /// </summary>
    /// <returns>Cancellation token associated with cancellation source for new subsequent operation</returns>
    protected CancellationToken NewRequestCancellationToken()
    {
        lock (_requestCancellationLock)
        {
            CancelUnsafe();
            _requestCancellationSource = new CancellationTokenSource();
            return _requestCancellationSource.Token;
        }
    }

    /// <summary>
    /// Cancels the operation signified by the current cancellation token.
    /// </summary>
    public void Cancel()
    {
        lock (_requestCancellationLock)
        {
            CancelUnsafe();
        }
    }

    private void CancelUnsafe()
    {
        if (_requestCancellationSource is null)
        {
            return;
        }
        _requestCancellationSource.Cancel();
        _requestCancellationSource = null;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Cancel();
    }
}
