/*
 * Holds one entity and runs the owner's release callback once, on the first RemoveReference or
 * Dispose. After that, Entity returns null.
 */
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

public class CadEntityReference<T> : IDisposable, ICadEntityReference<T>
	where T : class, Pelravel.Responder.App.Services.Cad.Models.ICadEntity
{
	private T? _entity;
	private readonly Action _disposeAction;
	private bool _disposed;
	private readonly object _lock = new();
	public T? Entity
	{
		get
		{
			lock (_lock)
			{
				return _entity;
			}
		}
	}

	public CadEntityReference(T entity, Action disposeAction)
	{
		_entity = entity;
		_disposeAction = disposeAction;
	}

	public void RemoveReference()
	{
		Action? actionToRaise = null;
		lock (_lock)
		{
			if (!_disposed)
			{
				_disposed = true;
				_entity = null;
				actionToRaise = _disposeAction;
			}
		}

		// Called outside the lock so the callback never runs while this reference's lock is held.
		actionToRaise?.Invoke();
	}

	public void Dispose()
	{
		RemoveReference();
	}
}
