/*
 * Collects actions and event raises during an update so they all run afterwards when
 * RunPostUpdateActions is called.
 */

namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <inheritdoc/>
    public class SearchUpdateContext : ISearchUpdateContext
    {
        private readonly List<Action> _postUpdateActions = new();
        private readonly object _lock = new();

        /// <inheritdoc/>
        public void RunActionPostUpdate(Action? action)
        {
            lock (_lock)
            {
                // Null actions are dropped, so the queue holds only callable actions.
                if (action != null)
                {
                    _postUpdateActions.Add(action);
                }
            }
        }

        /// <inheritdoc/>
        public void FireEventPostUpdate(EventHandler? eventHandler, object? source)
        {
            // Captures the handler delegate as passed at this moment; subscribers added later are
            // not invoked by this entry.
            RunActionPostUpdate(() => eventHandler?.Invoke(source, EventArgs.Empty));
        }

        /// <inheritdoc/>
        public void FireEventPostUpdate<T>(EventHandler<T>? eventHandler, object source, T value)
        {
            RunActionPostUpdate(() => eventHandler?.Invoke(source, value));
        }

        /// <inheritdoc/>
        public void RunPostUpdateActions()
        {
            List<Action> updateActions;
            lock (_lock)
            {
                // Copies under the lock and runs outside it, so an action can queue further
                // actions without deadlocking; those land in the list but not in this run's copy.
                updateActions = _postUpdateActions.ToList();
            }
            updateActions.ForEach(a => a());
        }
    }
}
