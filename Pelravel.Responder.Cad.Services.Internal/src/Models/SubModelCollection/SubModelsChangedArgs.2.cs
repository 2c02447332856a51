/*
 * An event payload for collection changes. It keeps the added and removed key/value pairs exactly
 * as passed in and exposes their keys and values as projections over those collections.
 */
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection
{
    public class SubModelsChangedArgs<TKey, TValue> : ISubModelsChangedArgs<TKey, TValue>
    {
        private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _added;
        private readonly IReadOnlyCollection<KeyValuePair<TKey, TValue>> _removed;

        public SubModelsChangedArgs(IReadOnlyCollection<KeyValuePair<TKey, TValue>> added,
            IReadOnlyCollection<KeyValuePair<TKey, TValue>> removed)
        {
            _added = added;
            _removed = removed;
        }

        /// <summary>
        /// These return the stored collections themselves, not copies.
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Added => _added;

        public IEnumerable<KeyValuePair<TKey, TValue>> Removed => _removed;

        /// <summary>
        /// Each read re-runs Select over the stored pairs, so materialise the result if you
        /// enumerate it more than once.
        /// </summary>
        public IEnumerable<TKey> AddedKeys => _added.Select(p => p.Key);
        public IEnumerable<TKey> RemovedKeys => _removed.Select(p => p.Key);
        public IEnumerable<TValue> AddedValues => _added.Select(p => p.Value);
        public IEnumerable<TValue> RemovedValues => _removed.Select(p => p.Value);
    }
}
