/*
 * Keeps the global preferences snapshot as one item in global repository scope, with all reading,
 * writing and versioning supplied by the versioned base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;

public class GlobalPreferencesRepository : BaseItemRepositoryVersioned<SavedGlobalPreferences>, IGlobalPreferencesRepository
{
    /// <summary>
    /// The constructor only passes fixed arguments: global scope, the GlobalPreferences item type,
    /// and the Core and GlobalPreferences names.
    /// </summary>
    public GlobalPreferencesRepository(IObjectDatabase database, ILogger<GlobalPreferencesRepository> logger) : base(
        RepositoryScope.Global, database, logger, ItemType.GlobalPreferences, "Core", "GlobalPreferences", true)
    {
    }
}
