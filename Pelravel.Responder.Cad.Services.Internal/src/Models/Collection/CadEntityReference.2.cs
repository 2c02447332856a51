/*
 * Handle to a shared entity that runs its release callback at most once, either through
 * RemoveReference or Dispose, and afterwards reports a null Entity.
 */
using System;
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection
{
    public class CadEntityReference<T> : IDisposable, ICadEntityReference<T> where T : class, ICadEntity
    {
        private T _entity;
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

        public void RemoveReference()
        {
            Action disposeAction = null;
            lock (_lock)
            {
                // The _disposed flag makes repeated or concurrent calls harmless, because only the
                // first caller picks up the callback.
                if (!_disposed)
                {
                    _disposed = true;
                    _entity = null;
                    disposeAction = _disposeAction;
                }
            }

            // The callback runs outside this handle's lock, so the owning collection's lock is
            // never taken while this one is held.
            disposeAction?.Invoke();
        }

        public void Dispose()
        {
            RemoveReference();
        }
    }
}
