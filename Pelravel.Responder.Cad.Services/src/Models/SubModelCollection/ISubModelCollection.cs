/*
 * Read-only values of child models keyed by TKey, raising CollectionChanged with added and removed
 * entries through an EventListener typed on TParent.
 */
using Pelravel.Responder.Infrastructure.Util.Event;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.SubModelCollection;

public interface ISubModelCollection<TParent, TKey, TValue>
{
    event EventListener<ISubModelsChangedArgs<TKey, TValue>, TParent> CollectionChanged;
    IReadOnlyCollection<TValue> Values { get; }
}
