/*
 * Persists SavedPermissions records through the versioned item repository base with user scope;
 * all behavior comes from the base, configured here by constant constructor arguments.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class SavedPermissionsRepository : BaseItemRepositoryVersioned<SavedPermissions>, ISavedPermissionsRepository
{
    public SavedPermissionsRepository(IObjectDatabase database, ILogger<SavedPermissionsRepository> logger)
        : base(RepositoryScope.UserOnly, database, logger, ItemType.Permissions, "Core", "Permissions", true)
    {
    }
}
