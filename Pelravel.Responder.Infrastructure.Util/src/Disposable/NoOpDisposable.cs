using System;

namespace Pelravel.Responder.Infrastructure.Util.Disposable;

/// <summary>
/// Disposable stub that does nothing. Useful when a disposable is required but
/// no cleanup is needed.
/// </summary>
public class NoOpDisposable : IDisposable
{
    /// <summary>
    /// No operation.
    /// </summary>
    public void Dispose()
    {
        // Nothing to do here.
    }
}
