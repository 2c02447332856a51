/*
 * Listener delegates taking the event source, optionally followed by event arguments.
 */
namespace Pelravel.Responder.Infrastructure.Util.Event
{
    public delegate void EventListener<TSource>(TSource source);
    public delegate void EventListener<TEventArgs, TSource>(TSource source, TEventArgs args);
}
