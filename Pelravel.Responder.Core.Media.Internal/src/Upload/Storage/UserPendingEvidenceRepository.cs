/*
 * Stores SavedPendingUpload records in the object database, scoped to the current user and keyed
 * by each record's Id. The versioned collection base class does the storage work.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Storage;

public class UserPendingEvidenceRepository(IObjectDatabase database, ILogger<UserPendingEvidenceRepository> logger)
    : BaseCollectionRepositoryVersioned<SavedPendingUpload>(RepositoryScope.UserInAgency, database, logger,
        ItemType.EvidenceMedia, "Evidence", "PendingUploads", true), IUserPendingEvidenceRepository
{
    protected override string GetId(SavedPendingUpload value) => value.Id;
}
