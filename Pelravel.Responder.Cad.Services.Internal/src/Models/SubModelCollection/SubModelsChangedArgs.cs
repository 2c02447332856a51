/*
 * Carries the key/value pairs added to and removed from a sub-model collection in one change, and
 * exposes them as whole pairs, as keys only or as values only.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;

namespace Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection;

public class SubModelsChangedArgs<TKey, TValue> : ISubModelsChangedArgs<TKey, TValue>
{
    private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _added;
    private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _removed;

    public SubModelsChangedArgs(IReadOnlyCollection<KeyValuePair<TKey, TValue>> added, IReadOnlyCollection<KeyValuePair<TKey, TValue>> removed)
    {
        _added = added;
        _removed = removed;
    }

    public IEnumerable<KeyValuePair<TKey, TValue>> Added => _added;
    public IEnumerable<KeyValuePair<TKey, TValue>> Removed => _removed;
    
    /// <summary>
    /// The key and value views are LINQ projections over the collections given to the constructor,
    /// and they are computed again each time they are enumerated.
    /// </summary>
    public IEnumerable<TKey> AddedKeys => _added.Select(p => p.Key);
    public IEnumerable<TKey> RemovedKeys => _removed.Select(p => p.Key);
    public IEnumerable<TValue> AddedValues => _added.Select(p => p.Value);
    public IEnumerable<TValue> RemovedValues => _removed.Select(p => p.Value);
}
