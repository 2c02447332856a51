/*
 * View model base that records which properties differ from their baseline value, so callers can
 * ask whether there are unsaved changes. Setters call TrackProperty, which stores the first
 * original value of each property and drops the entry once the property returns to it.
 * TrackedPropertyChanged fires only when a property enters or leaves the changed set.
 * ResetPropertyChanges makes the current values the new baseline.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public class TrackableViewModelBase : ViewModelBase
    {
        private readonly Dictionary<string, TrackedValue> _changes;

        public event EventHandler TrackedPropertyChanged;

        public TrackableViewModelBase()
        {
            _changes = new Dictionary<string, TrackedValue>();
        }

        protected bool TrackProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var originalValue = storage;

            var changed = SetProperty(ref storage, value, propertyName);
            if (changed)
            {
                // Example: Name goes from A to B, which adds entry A→B and raises the event; then
                // B to C updates it to A→C with no event; then C back to A removes it and raises
                // the event.
                if (_changes.ContainsKey(propertyName))
                {
                    var originalTrackedValue = _changes[propertyName];
                    // object.Equals on the boxed values, so value types compare by value.
                    if (Equals(originalTrackedValue.OriginalValue, storage))
                    {
                        _changes.Remove(propertyName);
                        TrackedPropertyChanged?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        _changes[propertyName] = new TrackedValue(originalTrackedValue.OriginalValue, storage);
                    }
                }
                else
                {
                    _changes[propertyName] = new TrackedValue(originalValue, storage);
                    TrackedPropertyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            return changed;
        }

        public bool HasPropertyChanges()
        {
            return _changes.Count > 0;
        }

        public void ResetPropertyChanges()
        {
            // Raises no TrackedPropertyChanged.
            _changes.Clear();
        }
    }

    /// <summary>
    /// Snapshot of a tracked property's baseline and latest value, both stored as objects.
    /// </summary>
    public struct TrackedValue
    {
        public object OriginalValue { get; }

        public object CurrentValue { get; }

        public TrackedValue(object originalValue, object currentValue)
        {
            OriginalValue = originalValue;
            CurrentValue = currentValue;
        }
    }
}
