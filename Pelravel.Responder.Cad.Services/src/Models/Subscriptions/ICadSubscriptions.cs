/*
 * Registry of subscriptions that returns subscribed incidents and units through out parameters,
 * checks and changes subscriptions per entity and subscriber, and raises SubscriptionsChanged.
 * Subscribe and UnSubscribe return bool; Unsubscribe<T> works by entity type rather than by
 * instance, and ClearAll empties the registry.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Subscriptions;

public interface ICadSubscriptions
{
    event EventHandler? SubscriptionsChanged;

    void GetSubscriptions(out IReadOnlyCollection<ICadIncident> incidents,
        out IReadOnlyCollection<ICadUnit> units);

    bool IsSubscribed(ICadSubscribable entity);

    bool Subscribe(ICadSubscribable entity, object subscriber);
    bool UnSubscribe(ICadSubscribable entity, object subscriber);
    bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable;
    void ClearAll();
}
