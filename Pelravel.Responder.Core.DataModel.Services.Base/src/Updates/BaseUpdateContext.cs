/*
 * Base for an update context that records whether an edit changed anything and queues actions to
 * run once the edit is done. Derived types decide how internal events fire straight away. Public
 * events passed to FireEventPostUpdate are wrapped as actions and held until RunPostUpdateActions.
 * The change flag and the queue sit behind one shared lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates;

public abstract class BaseUpdateContext<TUpdateContext> : IUpdateContext<TUpdateContext>
    where TUpdateContext : IUpdateContext<TUpdateContext>
{
    /// <summary>
    /// Protected so derived contexts can guard their own state with the same lock.
    /// </summary>
    protected readonly object Lock = new();
    /// <summary>
    /// Actions run in the order they were queued.
    /// </summary>
    private readonly List<Action> _postUpdateActions = new();
    
    private bool _hasChanges;

    public abstract void FireEvent(InternalUpdateEvent<TUpdateContext> eventHandler);

    public abstract void FireEvent<TEventArgs>(InternalUpdateEvent<TUpdateContext, TEventArgs> eventHandler,
        TEventArgs value);

    public bool HasChanges
    {
        get
        {
            lock (Lock)
            {
                return _hasChanges;
            }
        }
    }

    public void RecordChange()
    {
        lock (Lock)
        {
            _hasChanges = true;
        }
    }

    public void RunActionPostUpdate(Action action)
    {
        lock (Lock)
        {
            _postUpdateActions.Add(action);
        }
    }

    public void FireEventPostUpdate(EventHandler? eventHandler, object source)
    {
        // The delegate's invocation list is captured now, so handlers subscribed after this call
        // are not invoked, and a null handler queues a no-op.
        RunActionPostUpdate(delegate { eventHandler?.Invoke(source, EventArgs.Empty); });
    }

    public void FireEventPostUpdate<TArgs>(EventHandler<TArgs>? eventHandler, object source, TArgs args)
    {
        RunActionPostUpdate(delegate { eventHandler?.Invoke(source, args); });
    }

    public void FireEventPostUpdate<TArgs>(EventListener<TArgs> eventHandler, TArgs args)
    {
        RunActionPostUpdate(delegate { eventHandler?.Invoke(args); });
    }

    public void FireEventPostUpdate<TArgs, TSource>(EventListener<TArgs, TSource> eventHandler, TSource source,
        TArgs value)
    {
        RunActionPostUpdate(delegate { eventHandler?.Invoke(source, value); });
    }

    public void RunPostUpdateActions()
    {
        List<Action> postUpdateActions;
        lock (Lock)
        {
            // Make a copy of the actions to avoid holding a lock whilst executing them
            postUpdateActions = _postUpdateActions.ToList();
        }

        // Actions run outside the lock, in queue order. An action queued while they run is missed
        // by this pass, because the copy was taken first. The queue is not cleared, so a second
        // call runs every action again.
        postUpdateActions.ForEach(a => a());
    }
}
