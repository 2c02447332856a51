/*
 * Stores saved pending uploads in a user-scoped, versioned collection for evidence items, keyed by
 * each upload's Id.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Storage;

public class UserPendingEvidenceRepository : BaseCollectionRepositoryVersioned<SavedPendingUpload>, IUserPendingEvidenceRepository
{
    public UserPendingEvidenceRepository(IObjectDatabase database, ILogger<UserPendingEvidenceRepository> logger) 
        : base(RepositoryScope.User, database, logger, ItemType.Evidence, "Evidence", "PendingUploads", isReader: true)
    { }
    /// <summary>
    /// The key is the saved upload's own Id, so entries with equal Ids map to the same item.
    /// </summary>
    protected override string GetId(SavedPendingUpload value) => value.Id;
}
