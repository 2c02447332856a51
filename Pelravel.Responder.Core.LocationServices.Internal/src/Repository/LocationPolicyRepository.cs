using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.LocationServices.Internal.Repository;

/// <inheritdoc cref="ILocationPolicyRepository" />
public class LocationPolicyRepository : BaseItemRepositoryVersioned<LocationTriggers>, ILocationPolicyRepository
{
    /// <summary>
    /// Instantiates a new copy of <see cref="LocationPolicyRepository" />
    /// </summary>
    /// <param name="database">Database in which Location Policy resides.</param>
    /// <param name="logger">Logger used to log location policy operations</param>
    public LocationPolicyRepository(IObjectDatabase database, ILogger<LocationPolicyRepository> logger) 
        : base(RepositoryScope.UserInAgency, database, logger, ItemType.LocationPolicy,
            "Core", "LocationPolicy")  
    {
    }
}
