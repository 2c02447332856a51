/*
 * Lets callers register and release interest in a CAD object by passing a subscriber object. The
 * object reports whether it is subscribed and raises an event once subscribed.
 */
namespace Pelravel.Responder.App.Services.Cad.Models
{
    public enum SubscriptionState
    {
        Unsubscribed,
        Subscribed
    }

    public interface ICadSubscribable
    {
        event EventHandler? Subscribed;

        object? SubscriptionKey { get; }
        SubscriptionState SubscriptionState { get; }

        void Subscribe(object subscriber);
        void Unsubscribe(object subscriber);
        void OnSubscriptionChanged();
    }
}
