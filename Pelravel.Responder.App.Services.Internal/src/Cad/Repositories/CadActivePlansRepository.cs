/*
 * Stores the CAD active plans as one global, versioned item under "Cad"/"ActivePlans". All loading
 * and saving is done by BaseItemRepositoryVersioned.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadActivePlansRepository : BaseItemRepositoryVersioned<ActivePlans>, ICadActivePlansRepository
    {
        public CadActivePlansRepository(IObjectDatabase database, ILogger<CadActivePlansRepository> logger) : base(RepositoryScope.Global, database, logger, ItemType.CadActivePlans, "Cad", "ActivePlans", true)
        {
        }
    }
}
