/*
 * Gives CAD entities two change events and two helpers for detecting value changes. Events are
 * never raised directly: FireContentsChanged passes both current handler lists to an update
 * context, which raises them once its update has finished. SetValueUnsafe and
 * AggregateValueUpdates let a subclass apply several field assignments and learn whether any of
 * them changed something, so it can decide whether to call FireContentsChanged.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.Core.DataModel.Services.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Base class for CAD entities; provides support for event aggregation
/// </summary>
public abstract class CadEntityBase : ICadEntity
{
    /// <summary>
    /// Event fired after the contents of this item have changed, similar to INotifyPropertyChanged
    /// </summary>
    public event EventHandler? EntityContentsChanged;

    /// <summary>
    /// Event fired after the contents of this item have changed but not fired by children of this item
    /// </summary>
    public event EventHandler? ContentsChanged;

    /// <summary>
    /// Triggers the event action on the given context so that it is fired after it has completed the update process, and ensures it is only fired once.
    /// </summary>
    /// <param name="updateContext">The context to mark for "update event" processing.</param>
    protected virtual void FireContentsChanged(ICadUpdateContext updateContext)
    {
        // The event fields are read at this moment, so a handler added or removed after this call
        // does not change what the context later invokes.
        updateContext.FireEventPostUpdate(EntityContentsChanged, this);
        updateContext.FireEventPostUpdate(ContentsChanged, this);
    }

    /// <summary>
    /// Sets the value of a property to a new value, without performing any event firing.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="value">The value to set as updated.</param>
    /// <param name="storage">The underlying storage of the property.</param>
    /// <returns>Is the specified storage updated</returns>
    protected bool SetValueUnsafe<T>(ref T storage, T value)
    {
        // Uses the type's default equality. For example, setting 5 over a stored 5 leaves the
        // field untouched and returns false, so no change is reported.
        if (!EqualityComparer<T>.Default.Equals(storage, value))
        {
            storage = value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Aggregates a collection of value updates by executing each provided update function and returning whether any values were updated.
    /// </summary>
    /// <param name="updates">An array of functions, each representing a value update that returns true when a value is updated.</param>
    /// <returns>True if any update function reports a value was updated; otherwise, false.</returns>
    protected bool AggregateValueUpdates(params Func<bool>[] updates)
    {
        // Every function is run even after one returns true; a short-circuiting `||` chain would
        // skip the later assignments.
        bool updated = false;
        foreach (Func<bool> update in updates)
        {
            if (update())
            {
                updated = true;
            }
        }

        return updated;
    }
}
