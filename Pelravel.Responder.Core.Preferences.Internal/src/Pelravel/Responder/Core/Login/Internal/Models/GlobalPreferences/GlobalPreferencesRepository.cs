/*
 * Stores the SavedGlobalPreferences snapshot of login browser type and camera URL in the global
 * repository scope rather than a user scope. GlobalPreferencesService reads it at load and writes
 * it on every change.
 */
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences
{
    public class GlobalPreferencesRepository : BaseItemRepositoryVersioned<Preferences.Internal.Repositories.SavedGlobalPreferences>, IGlobalPreferencesRepository
    {
        /// <summary>
        /// All storage behaviour comes from the versioned base class; this constructor only fixes
        /// the scope, item type and the Core and GlobalPreferences area and type names.
        /// </summary>
        public GlobalPreferencesRepository(IObjectDatabase database, ILogger<GlobalPreferencesRepository> logger) : base(RepositoryScope.Global, database, logger, ItemType.GlobalPreferences, "Core", "GlobalPreferences", true)
        {
        }
    }
}
