/*
 * Change set for a sub-model collection: Added and Removed give key/value pairs, and the other
 * four members give just the keys or just the values of added or removed entries.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.SubModelCollection;

public interface ISubModelsChangedArgs<TKey, TValue>
{
    IEnumerable<KeyValuePair<TKey, TValue>> Added { get; }
    IEnumerable<KeyValuePair<TKey, TValue>> Removed { get; }
    IEnumerable<TKey> AddedKeys { get; }
    IEnumerable<TKey> RemovedKeys { get; }
    IEnumerable<TValue> AddedValues { get; }
    IEnumerable<TValue> RemovedValues { get; }
}
