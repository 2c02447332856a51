/*
 * Keeps an in-memory set of ids for each enum value, so IdExists and GetAllIds answer without
 * querying the database. The constructor creates the sets empty. LoadStorageRepositoryAsync fills
 * them from the database, the put and remove hooks update them after each successful database
 * call, and UnloadStorageRepositoryAsync empties them. All access to the dictionary goes through
 * one lock because the loads for different types run concurrently.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    /// <summary>
    /// Adds caching of IDs in memory for fast checking of existence.
    /// </summary>
    /// <typeparam name="TType">The type designator.</typeparam>
    public abstract class BaseStreamRepositoryWithIds<TType> : BaseStreamRepository<TType>, IStorageRepository where TType : System.Enum
    {
        private readonly object _lock = new object();
        private readonly Dictionary<TType, HashSet<string>> _idsByType = new Dictionary<TType, HashSet<string>>();

        protected BaseStreamRepositoryWithIds(RepositoryScope scope, IStreamDatabase database, IStreamEncryption streamEncryption, string area, ILogger logger)
            : base(scope, database, streamEncryption, area, logger)
        {
            Scope = scope;
            // Every type from GetTypes gets a set here. A type outside that list makes the
            // dictionary indexer throw KeyNotFoundException in any lookup or hook.
            foreach (var type in GetTypes())
            {
                _idsByType[type] = new HashSet<string>();
            }
        }

        public override bool IdExists(TType type, string id)
        {
            lock (_lock)
            {
                // Before LoadStorageRepositoryAsync completes, this returns false even for ids
                // that exist in the database.
                return _idsByType[type].Contains(id);
            }
        }

        public override IEnumerable<string> GetAllIds(TType type)
        {
            lock (_lock)
            {
                // Returns a copy, so callers can iterate after the lock is released while puts and
                // removes continue.
                return _idsByType[type].ToList();
            }
        }

        public RepositoryScope Scope { get; }

        public Task LoadStorageRepositoryAsync()
        {
            // Starts one listing per type and completes when all of them have finished.
            return Task.WhenAll(GetTypes().Select(LoadIdsAsync));
        }

        private async Task LoadIdsAsync(TType type)
        {
            // The database listing runs outside the lock. Only the replacement of the set's
            // contents is locked, and it discards whatever the set held before.
            var ids = await ListIdsAsync(type);
            lock (_lock)
            {
                var set = _idsByType[type];
                set.Clear();
                set.UnionWith(ids);
            }
        }

        public Task UnloadStorageRepositoryAsync()
        {
            lock (_lock)
            {
                foreach (var type in GetTypes())
                {
                    _idsByType[type].Clear();
                }
            }
            return Task.CompletedTask;
        }

        protected override void OnPut(TType type, string id)
        {
            lock (_lock)
            {
                _idsByType[type].Add(id);
            }
        }

        protected override void OnRemove(TType type, string id)
        {
            lock (_lock)
            {
                _idsByType[type].Remove(id);
            }
        }

        protected override void OnAllRemoved(TType type)
        {
            lock (_lock)
            {
                _idsByType[type].Clear();
            }
        }

        /// <summary>
        /// Defaults to every declared member, so an enum with members A and B gives two sets.
        /// </summary>
        protected virtual IEnumerable<TType> GetTypes() => System.Enum.GetValues(typeof(TType)).OfType<TType>();
    }
}
