/*
 * Queues actions to run once an update finishes. A lock guards adding to the queue and copying it.
 */
namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchUpdateContext : ISearchUpdateContext
{
    private readonly List<Action> _postUpdateActions = new();
    private readonly object _lock = new();
    
    public void RunActionPostUpdate(Action action)
    {
        lock (_lock)
        {
            if (action != null)
            {
              _postUpdateActions.Add(action);  
            }
        }
    }

    /// <summary>
    /// The handler is captured when the action is queued; a null handler yields an action that does
    /// nothing.
    /// </summary>
    public void FireEventPostUpdate(EventHandler eventHandler, object source)
    {
        RunActionPostUpdate(() => eventHandler?.Invoke(source, EventArgs.Empty));
    }

    public void FireEventPostUpdate<T>(EventHandler<T> eventHandler, object source, T value)
    {
        RunActionPostUpdate(() => eventHandler?.Invoke(source, value));
    }

    public void RunPostUpdateActions()
    {
        List<Action> actions;
        lock (_lock)
        {
            // A snapshot is copied under the lock and run outside it, so an action can queue
            // further actions without blocking. Those new actions are not part of this run.
            actions = _postUpdateActions.ToList();
        }
        actions.ForEach(a => a.Invoke());
    }
}
