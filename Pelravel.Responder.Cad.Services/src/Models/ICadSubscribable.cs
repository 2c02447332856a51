/*
 * Model that tracks subscribers by object, with a subscription key, state and Subscribed event;
 * OnSubscriptionChanged lets callers signal a change.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadSubscribable
{
    event EventHandler Subscribed;
    object SubscriptionKey { get; }
    SubscriptionState SubscriptionState { get; }

    void Subscribe(object subscriber);
    void Unsubscribe(object subscriber);
    void OnSubscriptionChanged();
}
