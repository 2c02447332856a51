/*
 * Stream storage for evidence, keyed by representation and id, which can also report the stored
 * size of one representation.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories
{
    public interface IEvidenceRepository : IStreamRepository<EvidenceRepresentation>
    {
        Task<FileSize> GetFileSizeAsync(EvidenceRepresentation representation, string id);
    }
}
