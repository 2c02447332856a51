/*
 * Keeps the set of subscribed CAD entities, keyed by each entity's SubscriptionKey, with a
 * SubscriptionReference counting the distinct subscribers of each. The public subscribe and
 * unsubscribe methods go through UpdateSubscription. It runs the matching *Unsafe worker under
 * _lock to collect the entities whose subscribed state flipped. Then, outside the lock, it calls
 * OnSubscriptionChanged on each of them and raises SubscriptionsChanged once. ClearAll, also run
 * when the session ends, empties the map without any notification.
 */
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Subscriptions
{
    public class CadSubscriptions : ICadSubscriptions, ISessionAware
    {
        private readonly object _lock = new object();

        /// <summary>
        /// An entry exists only while at least one subscriber holds it, because entries are created
        /// with a first subscriber and removed when the last one leaves or on unsubscribe-all.
        /// </summary>
        private readonly Dictionary<object, SubscriptionReference> _subscriptions;

        public event EventHandler SubscriptionsChanged;

        public CadSubscriptions()
        {
            _subscriptions = new Dictionary<object, SubscriptionReference>();
        }

        public void GetSubscriptions(
            out IReadOnlyCollection<ICadIncident> incidents,
            out IReadOnlyCollection<ICadUnit> units)

        {
            lock (_lock)
            {
                // The results are copied lists, so callers can enumerate them after the lock is
                // released.
                incidents = _subscriptions.Values.Select(x => x.Subscribable).OfType<ICadIncident>().ToList();
                units = _subscriptions.Values.Select(x => x.Subscribable).OfType<ICadUnit>().ToList();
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

        /// <summary>
        /// The caller must hold _lock. An entity is reported as changed only for its first
        /// subscriber; a second subscriber, or a repeat of the same one, changes nothing visible.
        /// </summary>
        private void SubscribeUnsafe(List<ICadSubscribable> changes, ICadSubscribable entity, object subscriber)
        {
            var key = entity.SubscriptionKey;
            if (!_subscriptions.TryGetValue(key, out var reference))
            {
                reference = new SubscriptionReference(entity);
                _subscriptions[key] = reference;
            }

            if (reference.Subscribe(subscriber))
            {
                changes.Add(entity);
            }
        }

        private void UnSubscribeUnsafe(List<ICadSubscribable> changes, ICadSubscribable entity, object subscriber)
        {
            var key = entity.SubscriptionKey;
            // The entry is removed and reported only when the last subscriber leaves. With two
            // subscribers, the first unsubscribe returns false and the entry stays.
            if (_subscriptions.ContainsKey(key) && _subscriptions[key].Unsubscribe(subscriber))
            {
                _subscriptions.Remove(key);
                changes.Add(entity);
            }
        }

        private void UnSubscribeUnsafe<T>(List<ICadSubscribable> changes, object subscriber) where T : ICadSubscribable
        {
            // The entities are copied into a list first, because UnSubscribeUnsafe removes from
            // _subscriptions, which would break a live enumeration of Values.
            var changedEntities = _subscriptions.Values.Where(x => x.Subscribable is T)
                .Select(x => x.Subscribable)
                .ToList();

            foreach (var entity in changedEntities)
            {
                UnSubscribeUnsafe(changes, entity, subscriber);
            }
        }

        /// <summary>
        /// Drops every entry however many subscribers it has, reporting each entity once.
        /// </summary>
        public void UnsubscribeAllUnsafe(List<ICadSubscribable> changes)
        {
            foreach (var key in _subscriptions.Keys.ToList())
            {
                var reference = _subscriptions[key];
                _subscriptions.Remove(key);
                changes.Add(reference.Subscribable);
            }
        }

        private bool UpdateSubscription(Action<List<ICadSubscribable>> updateMethod)
        {
            var changes = new List<ICadSubscribable>();
            // Only the mutation runs under the lock; the entity callbacks and SubscriptionsChanged
            // run after it is released.
            lock (_lock)
            {
                updateMethod(changes);
            }

            var didChange = changes.Count > 0;
            if (didChange)
            {
                changes.ForEach(x => x.OnSubscriptionChanged());
                SubscriptionsChanged?.Invoke(this, EventArgs.Empty);
            }

            return didChange;
        }

        /// <summary>
        /// Unlike UnsubscribeAll, this raises neither OnSubscriptionChanged nor
        /// SubscriptionsChanged.
        /// </summary>
        public void ClearAll()
        {
            lock (_lock)
            {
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
}
