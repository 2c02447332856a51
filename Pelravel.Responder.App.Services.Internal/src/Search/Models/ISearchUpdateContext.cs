/*
 * Lets update code queue actions and event raises, each with a source and an optional value, to
 * run after the update.
 */
namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchUpdateContext 
{
    void RunActionPostUpdate(Action action);

    void FireEventPostUpdate(EventHandler eventHandler, object source);

    void FireEventPostUpdate<T>(EventHandler<T> eventHandler, object source, T value);
}
