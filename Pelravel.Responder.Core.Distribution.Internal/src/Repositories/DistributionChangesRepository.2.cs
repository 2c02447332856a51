/*
 * Stores distribution changes in two collections built from the same nested repository type, one
 * in agency scope and one in user scope. PutAsync and RemoveAsync pick the collection from the
 * change's category, while the Agency and User methods name it directly.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories;

public class DistributionChangesRepository : IDistributionChangesRepository
{
    private readonly ScopedDistributionChangesRepository _agencyRepository;
    private readonly ScopedDistributionChangesRepository _userRepository;

    public DistributionChangesRepository(IObjectDatabase database, ILogger<DistributionChangesRepository> logger)
    {
        _agencyRepository = new ScopedDistributionChangesRepository(RepositoryScope.Agency, database, logger);
        _userRepository = new ScopedDistributionChangesRepository(RepositoryScope.User, database, logger);
    }

    /// <summary>
    /// Tenant-category changes go to the agency collection and every other category goes to the
    /// user collection. RemoveAsync applies the same test, so a record is removed from the scope it
    /// was put in.
    /// </summary>
    public Task PutAsync(ChangeDetails value)
        => IsTenant(value) ? PutAgencyAsync(value) : PutUserAsync(value);

    public Task RemoveAsync(ChangeDetails value)
        => IsTenant(value) ? _agencyRepository.RemoveAsync(value) : _userRepository.RemoveAsync(value);

    private bool IsTenant(ChangeDetails change)
        => change.Category == AudienceCategory.Tenant;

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
    /// The two instances differ only by the scope argument, so the scope alone keeps agency and
    /// user records apart.
    /// </summary>
    private class ScopedDistributionChangesRepository(
        RepositoryScope scope,
        IObjectDatabase database,
        ILogger<DistributionChangesRepository> logger
    ) : BaseCollectionRepositoryVersioned<ChangeDetails>(scope, database, logger, ItemType.Change, "Distribution", "Changes", true)
    {
        protected override string GetId(ChangeDetails value)
            => value.Url;

        /// <summary>
        /// The argument is a string, so this calls the id-based removal inherited from the base
        /// class rather than itself.
        /// </summary>
        public Task RemoveAsync(ChangeDetails value)
            => RemoveAsync(GetId(value));
    }
}
