/*
 * Describes one change as added and removed entries, each readable as key-value pairs, as keys
 * alone or as values alone.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Models.SubModelCollection;

public interface ISubModelsChangedArgs<TKey, TValue>
{
    /// <summary>
    /// Each property is typed as IEnumerable, so callers can only iterate it.
    /// </summary>
    IEnumerable<KeyValuePair<TKey, TValue>> Added { get; }
    IEnumerable<KeyValuePair<TKey, TValue>> Removed { get; }
    IEnumerable<TKey> AddedKeys { get; }
    IEnumerable<TKey> RemovedKeys { get; }
    IEnumerable<TValue> AddedValues { get; }
    IEnumerable<TValue> RemovedValues { get; }
}
