/*
 * Saved state of the user's pending evidence uploads, keyed by the evidence item's Id.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Storage;

public interface IUserPendingEvidenceRepository : ICollectionRepository<SavedPendingUpload>
{
}
