/*
 * Repository for SavedPermissions in the object database. The base class gets a per-OS scope, the
 * Permission item type and the "Core" and "Permissions" names. All storage and versioning
 * behaviour is inherited from BaseItemRepositoryVersioned.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class SavedPermissionsRepository : BaseItemRepositoryVersioned<SavedPermissions>,
    ISavedPermissionsRepository
{
    public SavedPermissionsRepository(IObjectDatabase database,
        ILogger<SavedPermissionsRepository> logger) :
        base(RepositoryScope.RepoPerOs, database, logger, ItemType.Permission, "Core",
            "Permissions")
    {
    }
}
