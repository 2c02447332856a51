/*
 * Stores saved evidence descriptions as a user-scoped, versioned collection in the object
 * database, keyed by each description's Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories
{
    public class DescriptionRepository : BaseCollectionRepositoryVersioned<SavedDescription>, IDescriptionRepository
    {
        public DescriptionRepository(IObjectDatabase database, ILogger<DescriptionRepository> logger)
            : base(RepositoryScope.UserInAgency, database, logger, ItemType.EvidenceDescription, "Evidence", "DescriptionData", true)
        {
        }

        /// <summary>
        /// Id is the collection key; EvidenceId plays no part in keying here.
        /// </summary>
        protected override string GetId(SavedDescription value) => value.Id;

        public async Task<IEnumerable<string>> GetAllIdsAsync() => (await GetAllAsync()).Select(GetId);
    }
}
