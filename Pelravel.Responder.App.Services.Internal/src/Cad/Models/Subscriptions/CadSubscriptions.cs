/*
 * Tracks which subscribers hold each incident or unit subscription, keyed by the entity's
 * subscription key. Every change runs under one lock and collects the entities whose subscribed
 * state flipped. After the lock is released, each such entity is notified and SubscriptionsChanged
 * fires once. A key stays stored only while at least one subscriber holds it, and ending the
 * session clears everything.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Subscriptions;

public class CadSubscriptions : ICadSubscriptions, ISessionAware
{
    private readonly Dictionary<object, SubscriptionReference> _subscriptions;
    private readonly object _lock = new();

    public CadSubscriptions()
    {
        _subscriptions = [];
    }

    public event EventHandler? SubscriptionsChanged;

    public void GetSubscriptions(out IReadOnlyCollection<ICadIncident> incidents, out IReadOnlyCollection<ICadUnit> units)
    {
        // Both lists are copied under the lock, so callers get snapshots that later changes do not
        // affect.
        lock (_lock)
        {
            incidents = _subscriptions.Values
                .Select(x => x.Subscribable)
                .OfType<ICadIncident>()
                .ToList();

            units = _subscriptions.Values
                .Select(x => x.Subscribable)
                .OfType<ICadUnit>()
                .ToList();
        }
    }

    public bool IsSubscribed(ICadSubscribable entity)
    {
        lock (_lock)
        {
            return _subscriptions.ContainsKey(entity.SubscriptionKey);
        }
    }

    public bool Subscribe(ICadSubscribable entity, object subscriber)
    {
        return UpdateSubscription(x => SubscribeUnsafe(x, entity, subscriber));
    }

    public bool UnSubscribe(ICadSubscribable entity, object subscriber)
    {
        return UpdateSubscription(x => UnSubscribeUnsafe(x, entity, subscriber));
    }

    public bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable
    {
        return UpdateSubscription(x => UnSubscribeUnsafe<T>(x, subscriber));
    }

    public bool UnsubscribeAll()
    {
        return UpdateSubscription(UnsubscribeAllUnsafe);
    }

    private void SubscribeUnsafe(List<ICadSubscribable> changes, ICadSubscribable entity, object subscriber)
    {
        var subscriptionKey = entity.SubscriptionKey;
        // The first subscriber for a key creates its reference. The entity is reported only when
        // that reference gains its first subscriber, so a second subscriber to the same unit
        // raises no event.
        if (!_subscriptions.TryGetValue(subscriptionKey, out var cadSubscribable))
        {
            cadSubscribable = new SubscriptionReference(entity);
            _subscriptions[subscriptionKey] = cadSubscribable;
        }

        if (cadSubscribable.Subscribe(subscriber))
        {
            changes.Add(entity);
        }
    }

    private void UnSubscribeUnsafe(List<ICadSubscribable> changes, ICadSubscribable entity, object subscriber)
    {
        var subscriptionKey = entity.SubscriptionKey;
        // The key is removed only when its last subscriber leaves; if others remain, nothing is
        // reported.
        if (_subscriptions.ContainsKey(subscriptionKey) && _subscriptions[subscriptionKey].Unsubscribe(subscriber))
        {
            _subscriptions.Remove(subscriptionKey);
            changes.Add(entity);
        }
    }

    private void UnSubscribeUnsafe<T>(List<ICadSubscribable> changes, object subscriber) where T : ICadSubscribable
    {
        // Entities are copied to a list first because unsubscribing removes entries from the
        // dictionary being read.
        var subscriptions = _subscriptions.Values.Where(x => x.Subscribable is T)
            .Select(x => x.Subscribable)
            .ToList();

        foreach (var subscription in subscriptions)
        {
            UnSubscribeUnsafe(changes, subscription, subscriber);
        }
    }

    public void UnsubscribeAllUnsafe(List<ICadSubscribable> changes)
    {
        // Keys are copied for the same reason, and every entity is reported however many
        // subscribers it had.
        foreach (var key in _subscriptions.Keys.ToList())
        {
            var subscription = _subscriptions[key];
            _subscriptions.Remove(key);

            changes.Add(subscription.Subscribable);
        }
    }

    private bool UpdateSubscription(Action<List<ICadSubscribable>> updateMethod)
    {
        var updatedSubscriptions = new List<ICadSubscribable>();
        lock (_lock)
        {
            updateMethod(updatedSubscriptions);
        }

        // The result is true only when some entity flipped; for example, unsubscribing one of two
        // subscribers returns false.
        var hasSubscriptionChanges = updatedSubscriptions.Count > 0;
        if (hasSubscriptionChanges)
        {
            updatedSubscriptions.ForEach(x => x.OnSubscriptionChanged());
            SubscriptionsChanged?.Invoke(this, EventArgs.Empty);
        }

        return hasSubscriptionChanges;
    }

    public void ClearAll()
    {
        lock (_lock)
        {
            // Unlike UnsubscribeAll, clearing notifies neither the entities nor
            // SubscriptionsChanged listeners.
            ClearAllUnsafe();
        }
    }

    private void ClearAllUnsafe()
    {
        _subscriptions.Clear();
    }

    public void SessionEnding()
    {
        ClearAll();
    }
}
