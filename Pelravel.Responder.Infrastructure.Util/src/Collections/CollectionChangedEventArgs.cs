/*
 * Carries a collection change to listeners as added or changed items, removed items and a reset
 * flag, all read-only after construction.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Util.Collections;

/// <summary>
/// Event arguments for changes raised by collections.
/// </summary>
public class CollectionChangedEventArgs<T>
{
    private readonly IEnumerable<T> _newItems;

    private readonly IEnumerable<T> _oldItems;

    /// <summary>
    /// Distinguishes a wholesale collection replacement from item-level changes; it defaults to
    /// false.
    /// </summary>
    private readonly bool _reset;

    /// <summary>
    /// Gets new or modified items.
    /// </summary>
    public IEnumerable<T> NewItems
    {
        get { return _newItems; }
    }

    /// <summary>
    /// Gets the deleted items.
    /// </summary>
    public IEnumerable<T> OldItems
    {
        get { return _oldItems; }
    }

    /// <summary>
    /// Gets whether the collection was reset (contrary to a simple item update).
    /// </summary>
    public bool Reset
    {
        get { return _reset; }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="newItems">New or changed items</param>
    /// <param name="oldItems">Deleted items</param>
    /// <param name="reset">True if this update relates to a collection "reset" (vs an item update)</param>
    public CollectionChangedEventArgs(IEnumerable<T>? newItems, IEnumerable<T>? oldItems, bool reset = false)
    {
        _reset = reset;
        // Null item lists become empty collections, so NewItems and OldItems never return null and
        // listeners can enumerate them directly.
        _newItems = newItems ?? [];
        _oldItems = oldItems ?? [];
    }
}
