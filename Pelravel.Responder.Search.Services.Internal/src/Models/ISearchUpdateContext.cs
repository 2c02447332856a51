/*
 * Collects work to run once an update finishes: plain actions and events, with or without a typed
 * argument, are held back instead of run at once, so handlers only see the state after every
 * change in that update has been made; ISearchInternal.Update and
 * ISearchDatabaseInternal.AddResponse receive it.
 */
namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface ISearchUpdateContext
{
    /// <summary>
    ///     Runs delegate when complete.
    /// </summary>
    /// <param name="action">The action.</param>
    void RunActionPostUpdate(Action action);

    /// <summary>
    ///     Fires an event when final update is complete.
    /// </summary>
    /// <param name="eventHandler">The event handler.</param>
    /// <param name="source">The source.</param>
    void FireEventPostUpdate(EventHandler eventHandler, object source);

    /// <summary>
    ///     Fires the event post update.
    /// </summary>
    /// <typeparam name="T">Type of event argument.</typeparam>
    /// <param name="eventHandler">The event handler.</param>
    /// <param name="source">The source.</param>
    /// <param name="value">The value.</param>
    void FireEventPostUpdate<T>(EventHandler<T> eventHandler, object source, T value);
}
