/*
 * Stored evidence descriptions, keyed by the description's Id, with the list of stored ids that
 * the orphaned-media deleter compares against the known items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories
{
    public interface IDescriptionRepository : ICollectionRepository<SavedDescription>
    {
        Task<IEnumerable<string>> GetAllIdsAsync();
    }
}
