/*
 * Wraps a callback so a using block or a Dispose call runs it; every Dispose call invokes it
 * again.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Disposable;

/// <summary>
/// Executes a delegate when disposed.
/// </summary>
public class ActionDisposable(Action action) : IDisposable
{
    private readonly Action _action = action;

    /// <summary>
    /// Invokes the callback.
    /// </summary>
    public void Dispose()
    {
        _action();
    }
}
