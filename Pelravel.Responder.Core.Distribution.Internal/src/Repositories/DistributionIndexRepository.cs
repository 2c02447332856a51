/*
 * Keeps one DistributionIndex for agency scope and one for user scope, each in its own scoped item
 * repository. Callers pick the scope by calling the Agency or User method; nothing here looks at
 * the index to route it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories
{
    public class DistributionIndexRepository
        : IDistributionIndexRepository
    {
        /// <summary>
        /// Both repositories share the database, item type and names; the RepositoryScope alone
        /// separates the two stored indexes.
        /// </summary>
        private readonly ScopedDistributionIndexRepository _agencyRepository;
        private readonly ScopedDistributionIndexRepository _userRepository;

        public DistributionIndexRepository(
            IObjectDatabase database, 
            ILogger<DistributionIndexRepository> logger)
        {
            _agencyRepository = new ScopedDistributionIndexRepository(RepositoryScope.Agency, database, logger);
            _userRepository = new ScopedDistributionIndexRepository(RepositoryScope.UserInAgency, database, logger);
        }

        /// <summary>
        /// Returns a nullable result, so callers must handle an index that is not stored yet in
        /// that scope.
        /// </summary>
        public Task<DistributionIndex?> TryGetAgencyAsync()
            => _agencyRepository.TryGetAsync();

        public Task PutAgencyAsync(DistributionIndex index)
            => _agencyRepository.PutAsync(index);


        /// <summary>
        /// Reads the user-scope index, which is kept apart from the agency copy above.
        /// </summary>
        public Task<DistributionIndex?> TryGetUserAsync()
            => _userRepository.TryGetAsync();

        public Task PutUserAsync(DistributionIndex index)
            => _userRepository.PutAsync(index);

        private class ScopedDistributionIndexRepository
            : BaseItemRepositoryVersioned<DistributionIndex>
        {
            public ScopedDistributionIndexRepository(
                RepositoryScope scope,
                IObjectDatabase database,
                ILogger<DistributionIndexRepository> logger) 
                : base(scope, database, logger, ItemType.DistributionIndex, "Distribution", "Index", true)
            {
            }
        }
    }
}
