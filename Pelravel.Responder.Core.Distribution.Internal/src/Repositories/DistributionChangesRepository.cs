/*
 * Stores distribution changes in two separate collections, one for agency scope and one for user
 * scope. Both are built from the same nested repository type and differ only by RepositoryScope.
 * The category-based methods choose the collection from the change itself, while the Agency and
 * User methods name it directly.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories
{
    public class DistributionChangesRepository
        : IDistributionChangesRepository
    {
        /// <summary>
        /// Both collections share the database, item type and names. Only the scope passed in keeps
        /// agency and user records apart.
        /// </summary>
        private readonly ScopedDistributionChangesRepository _agencyRepository;
        private readonly ScopedDistributionChangesRepository _userRepository;

        public DistributionChangesRepository(IObjectDatabase database, ILogger<DistributionChangesRepository> logger)
        {
            _agencyRepository = new ScopedDistributionChangesRepository(
                RepositoryScope.Agency,
                database,
                logger);

            _userRepository = new ScopedDistributionChangesRepository(
                RepositoryScope.UserInAgency,
                database,
                logger);
        }

        /// <summary>
        /// Tenant-category changes go to the agency collection and every other category goes to the
        /// user collection. PendingDistributionItems uses the same split for its dictionaries.
        /// </summary>
        public Task PutAsync(ChangeDetails value)
            => IsTenant(value)
                ? PutAgencyAsync(value)
                : PutUserAsync(value);

        /// <summary>
        /// Removal must use the same tenant test as PutAsync, or it would look for the record in
        /// the wrong scope.
        /// </summary>
        public Task RemoveAsync(ChangeDetails value)
            => IsTenant(value)
                ? _agencyRepository.RemoveAsync(value)
                : _userRepository.RemoveAsync(value);

        private bool IsTenant(ChangeDetails change) => change.Category == AudienceCategory.Tenant;


        public Task PutAgencyAsync(ChangeDetails value)
            => _agencyRepository.PutAsync(value);

        public Task<IEnumerable<ChangeDetails>> GetAllAgencyAsync()
            => _agencyRepository.GetAllAsync();

        public Task RemoveAgencyAsync(string id)
            => _agencyRepository.RemoveAsync(id);


        public Task PutUserAsync(ChangeDetails value)
            => _userRepository.PutAsync(value);

        public Task<IEnumerable<ChangeDetails>> GetAllUserAsync()
            => _userRepository.GetAllAsync();

        public Task RemoveUserAsync(string id)
            => _userRepository.RemoveAsync(id);


        /// <summary>
        /// Keys each stored change by its Url, the same key the in-memory pending items use, so a
        /// stored record and its item match one to one.
        /// </summary>
        private class ScopedDistributionChangesRepository
            : BaseCollectionRepositoryVersioned<ChangeDetails>
        {
            public ScopedDistributionChangesRepository(
                RepositoryScope scope,
                IObjectDatabase database,
                ILogger<DistributionChangesRepository> logger) 
                : base(scope, database, logger, ItemType.DistributionChange, "Distribution", "Changes", true)
            {
            }

            protected override string GetId(ChangeDetails value) => value.Url;
            /// <summary>
            /// Lets callers remove by the change object; it turns the change into its Url key and
            /// calls the id-based removal.
            /// </summary>
            public Task RemoveAsync(ChangeDetails value) => RemoveAsync(GetId(value));
        }
    }
}
