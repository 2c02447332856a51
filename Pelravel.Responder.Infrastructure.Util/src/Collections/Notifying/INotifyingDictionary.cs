/*
 * Dictionary contract that adds separate key and value change events, paired subscribe and
 * unsubscribe methods, and value snapshots.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections.Notifying
{
    public interface INotifyingDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /*
         * Key specific logic
         */
        /// <summary>
        /// Fired when any keys are added to or removed from the dictionary.
        /// </summary>
        event Action<IItemsChangedEventArgs<TKey>> KeysChanged;

        /// <summary>
        /// Pairs with UnsubscribeToKeyChanges, which needs the same handler instance to remove it.
        /// </summary>
        void SubscribeToKeyChanges(Action<IItemsChangedEventArgs<TKey>> eventHandler);

        void UnsubscribeToKeyChanges(Action<IItemsChangedEventArgs<TKey>> eventHandler);

        /*
         * Value specific logic
         */
        /// <summary>
        /// Fired when any values are added to or removed from the dictionary.
        /// </summary>
        event Action<IItemsChangedEventArgs<TValue>> ValuesChanged;

        void SubscribeToValueChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler);

        void UnsubscribeToValueChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler);
        
        /// <summary>
        /// Returns a values snapshot and registers the handler in one call, letting a caller seed
        /// its state from the snapshot and then apply later changes.
        /// </summary>
        IReadOnlyCollection<TValue> GetValuesAndSubscribeToChanges(Action<IItemsChangedEventArgs<TValue>> eventHandler);

        IReadOnlyCollection<TValue> GetValues();
    }
}
