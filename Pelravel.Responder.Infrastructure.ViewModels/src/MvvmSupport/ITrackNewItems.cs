/*
 * Tracks newly arrived items. Because the event is an EventHandler<object>, its second argument
 * reaches handlers typed as object, so handlers must cast it to use it.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface ITrackNewItems
{
    /// <summary>
    /// An event for when any item is received.
    /// </summary>
    event EventHandler<object> NewItemReceived;

    /// <summary>
    /// Count of new items received, resets to zero when new content is loaded.
    /// </summary>
    int NewItemCount { get; }

    /// <summary>
    /// Reset new item count.
    /// </summary>
    void Reset();
}
