/*
 * Wraps the versioned single-item repository with an in-memory copy of the last value written or
 * read, so repeated reads skip the database and writing an equal value is dropped. Loading does
 * nothing. Unloading only clears the copy, so the next read goes back to the database.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    public class BaseCachedItemRepositoryVersioned<T> : BaseItemRepositoryVersioned<T>,
                                                        IStorageRepository
            where T : class, IEquatable<T>
    {
        private T _cachedValue;

        protected BaseCachedItemRepositoryVersioned(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type,
            bool throwOnUnexpectedFormat = true
        )
            : base(scope, database, logger, itemType, area, type, throwOnUnexpectedFormat)
        {
            Scope = scope;
        }

        public RepositoryScope Scope { get; }

        public async Task LoadStorageRepositoryAsync()
        {
            await Task.CompletedTask;
        }

        public override async Task PutAsync(T value)
        {
            // Comparison goes through object.Equals, so a value equal to the cached one is not
            // written again. The cache is set only after the base write completes, so a failed
            // write leaves the old copy in place.
            if (!Equals(value, _cachedValue))
            {
                await base.PutAsync(value);
                _cachedValue = value;
            }
        }

        public override async Task<T> TryGetAsync()
        {
            // A null result is not kept, so a missing item is looked up in the database again on
            // every call.
            return _cachedValue ?? (_cachedValue = await base.TryGetAsync());
        }

        public async Task UnloadStorageRepositoryAsync()
        {
            _cachedValue = null;
            await Task.CompletedTask;
        }
    }
}
