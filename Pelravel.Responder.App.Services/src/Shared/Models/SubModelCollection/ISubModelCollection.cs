/*
 * Defines a read-only keyed collection of sub-models. Its CollectionChanged listener is typed by
 * the parent type and receives the added and removed entries.
 */
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

public interface ISubModelCollection<TParent, TKey, TValue>
{
    event EventListener<ISubModelsChangedArgs<TKey, TValue>, TParent>? CollectionChanged;
    IReadOnlyCollection<TValue> Values { get; }
    int Count { get; }
}
