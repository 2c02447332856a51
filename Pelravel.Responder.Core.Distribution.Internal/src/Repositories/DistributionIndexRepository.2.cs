/*
 * Keeps one DistributionIndex in agency scope and one in user scope, each in its own versioned
 * item repository. Callers choose the scope by the method they call; nothing here inspects an
 * index to route it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Contract.Model.Webhooks;
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories;

public class DistributionIndexRepository : IDistributionIndexRepository
{
    private readonly ScopedDistributionIndexRepository _agencyRepository;
    private readonly ScopedDistributionIndexRepository _userRepository;

    public DistributionIndexRepository(IObjectDatabase database, ILogger<DistributionIndexRepository> logger)
    {
        _agencyRepository = new ScopedDistributionIndexRepository(RepositoryScope.Agency, database, logger);
        // Both repositories share the database, item type and names, so the scope passed here is
        // all that separates the user index from the agency one.
        _userRepository = new ScopedDistributionIndexRepository(RepositoryScope.User, database, logger);
    }

    public Task<DistributionIndex> TryGetAgencyAsync()
        => _agencyRepository.TryGetAsync();

    public Task PutAgencyAsync(DistributionIndex index)
        => _agencyRepository.PutAsync(index);

    public Task<DistributionIndex> TryGetUserAsync()
        => _userRepository.TryGetAsync();

    public Task PutUserAsync(DistributionIndex index)
        => _userRepository.PutAsync(index);

    /// <summary>
    /// Adds nothing to the base item repository; it only fixes the item type and the names for the
    /// index record.
    /// </summary>
    private class ScopedDistributionIndexRepository(
        RepositoryScope scope,
        IObjectDatabase database,
        ILogger<DistributionIndexRepository> logger
    ) : BaseItemRepositoryVersioned<DistributionIndex>(scope, database, logger, ItemType.Index, "Distribution", "Index", true);
}
