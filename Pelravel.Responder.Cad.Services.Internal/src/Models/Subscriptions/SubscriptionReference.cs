/*
 * Tracks the distinct subscribers of one subscribable entity. Subscribe and Unsubscribe return
 * true only when the list crosses between empty and non-empty, which is what CadSubscriptions
 * counts as a change.
 */
using Pelravel.Responder.Cad.Services.Models;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Subscriptions
{
    public class SubscriptionReference
    {
        public SubscriptionReference(ICadSubscribable subscribable)
        {
            Subscribable = subscribable;
            Subscribers = new List<object>();
        }

        public ICadSubscribable Subscribable { get; }

        public List<object> Subscribers { get; }

        public bool Subscribe(object subscriber)
        {
            // List.Contains matches subscribers with Equals, so the same object subscribing twice
            // is counted once.
            if (Subscribers.Contains(subscriber))
            {
                return false;
            }

            Subscribers.Add(subscriber);
            return Subscribers.Count == 1;
        }

        public bool Unsubscribe(object subscriber)
        {
            if (!Subscribers.Contains(subscriber))
            {
                return false;
            }

            Subscribers.Remove(subscriber);
            return Subscribers.Count == 0;
        }

        public override string ToString()
        {
            return $"{Subscribable.SubscriptionKey} = {Subscribers.Count}";
        }
    }
}
