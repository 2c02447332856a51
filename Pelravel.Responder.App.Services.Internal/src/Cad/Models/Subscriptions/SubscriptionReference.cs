/*
 * Holds one subscribable entity and its distinct subscribers. Subscribe and Unsubscribe return
 * true only on the transitions from none to one and from one to none, which the owning collection
 * uses to decide when an entity's subscribed state changed. Duplicate or unknown subscribers
 * return false and change nothing.
 */
using Pelravel.Responder.App.Services.Cad.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Subscriptions;

public class SubscriptionReference
{
    public SubscriptionReference(ICadSubscribable subscribable)
    {
        Subscribable = subscribable;
        Subscribers = [];
    }

    public ICadSubscribable Subscribable { get; }
    public List<object> Subscribers { get; }

    public bool Subscribe(object subscriber)
    {
        if (!Subscribers.Contains(subscriber))
        {
            Subscribers.Add(subscriber);
            return Subscribers.Count == 1;
        }

        return false;
    }

    public bool Unsubscribe(object subscriber)
    {
        if (Subscribers.Contains(subscriber))
        {
            Subscribers.Remove(subscriber);
            return Subscribers.Count == 0;
        }

        return false;
    }

    public override string ToString()
    {
        return $"{Subscribable.SubscriptionKey} = {Subscribers.Count}";
    }
}
