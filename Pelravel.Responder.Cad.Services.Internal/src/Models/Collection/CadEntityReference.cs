/*
 * Holds one entity for a caller, together with a release action that runs at most once, whether it
 * is called through RemoveReference or Dispose. After release, Entity returns null.
 */
using System;
using DynamicData;
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class CadEntityReference<T> : IDisposable, ICadEntityReference<T> where T : class, ICadEntity
{
    private T? _entity;
    private readonly Action _disposeAction;
    private bool _disposed;
    private readonly object _lock = new();

    public CadEntityReference(T entity, Action disposeAction)
    {
        _entity = entity;
        _disposeAction = disposeAction;
    }

    public T Entity
    {
        get
        {
            lock (_lock)
            {
                return _entity;
            }
        }
    }

    /// <summary>
    /// The action is picked up under the lock but invoked after the lock is left, so a callback
    /// that takes the collection's lock never runs while this lock is held.
    /// </summary>
    public void RemoveReference()
    {
        Action? action = null;

        lock (_lock)
        {
            if (!_disposed)
            {
                _disposed = true;
                _entity = null;
                action = _disposeAction;
            }
        }

        action?.Invoke();
    }

    public void Dispose()
    {
        RemoveReference();
    }
}
