/*
 * Describes one change to a sub-model collection as added and removed key-value pairs, with
 * key-only and value-only projections of each side.
 */
namespace Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

public interface ISubModelsChangedArgs<TKey, TValue>
{
    IEnumerable<KeyValuePair<TKey, TValue>> Added { get; }
    IEnumerable<KeyValuePair<TKey, TValue>> Removed { get; }
    IEnumerable<TKey> AddedKeys { get; }
    IEnumerable<TKey> RemovedKeys { get; }
    IEnumerable<TValue> AddedValues { get; }
    IEnumerable<TValue> RemovedValues { get; }
}
