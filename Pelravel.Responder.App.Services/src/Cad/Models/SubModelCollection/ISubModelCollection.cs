/*
 * Offers a read-only view of the current values and announces changes through a single event.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Cad.Models.SubModelCollection;

public interface ISubModelCollection<TParent, TKey, TValue>
{
    /// <summary>
    /// TParent appears only here, as the listener's second type argument.
    /// </summary>
    event EventListener<ISubModelsChangedArgs<TKey, TValue>, TParent> CollectionChanged;
    IReadOnlyCollection<TValue> Values { get; }
}
