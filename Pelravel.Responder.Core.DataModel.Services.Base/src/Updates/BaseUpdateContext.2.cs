/*
 * Base for update contexts. It records whether a change happened and queues actions to run once
 * the update finishes, with both guarded by one lock. Each FireEventPostUpdate overload wraps a
 * handler call in a closure. Because delegates are immutable, that closure keeps the subscribers
 * as they were when it was queued. RunPostUpdateActions runs the queue.
 */
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates
{
    public abstract class BaseUpdateContext<TUpdateContext> : IUpdateContext<TUpdateContext>
        where TUpdateContext : IUpdateContext<TUpdateContext>
    {
        protected readonly object Lock = new object();
        private readonly List<Action> _postUpdateActions = new List<Action>();
        private bool _hasChanges;

        public abstract void FireEvent(InternalUpdateEvent<TUpdateContext> eventHandler);
        public abstract void FireEvent<TEventArgs>(InternalUpdateEvent<TUpdateContext, TEventArgs> eventHandler, TEventArgs value);
        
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

        /// <summary>
        /// A null handler is allowed; the queued action then does nothing.
        /// </summary>
        public void FireEventPostUpdate(EventHandler? eventHandler, object source)
        {
            RunActionPostUpdate(() => eventHandler?.Invoke(source, EventArgs.Empty));
        }

        public void FireEventPostUpdate<TArgs>(EventHandler<TArgs> eventHandler, object source, TArgs args)
        {
            RunActionPostUpdate(() => eventHandler?.Invoke(source, args));
        }

        public void FireEventPostUpdate<TArgs>(EventListener<TArgs>? eventHandler, TArgs args)
        {
            RunActionPostUpdate(() => eventHandler?.Invoke(args));
        }

        public void FireEventPostUpdate<TArgs, TSource>(EventListener<TArgs, TSource>? eventHandler, TSource source, TArgs value)
        {
            RunActionPostUpdate(() => eventHandler?.Invoke(source, value));
        }

        /// <summary>
        /// Copies the queue under the lock, then runs the copy outside it, so handlers do not hold
        /// the lock. Actions queued while the copy runs are not part of this pass.
        /// </summary>
        public void RunPostUpdateActions()
        {
            List<Action> postUpdateActions;
            lock (Lock)
            {
                postUpdateActions = _postUpdateActions.ToList();
            }

            postUpdateActions.ForEach(a => a());
        }
    }
}
