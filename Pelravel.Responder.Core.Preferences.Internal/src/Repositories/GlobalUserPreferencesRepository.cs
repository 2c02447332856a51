/*
 * Stores the global-user copy of user preferences through the shared user-preferences base
 * repository; it is read before the local-user copy so display mode is known early.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class GlobalUserPreferencesRepository : BaseUserPreferencesRepository, IGlobalUserPreferencesRepository
    {
        /// <summary>
        /// Uses the Global scope, whereas the local-user copy is stored with the UserOnly scope.
        /// </summary>
        public GlobalUserPreferencesRepository(IObjectDatabase database, ILogger<GlobalUserPreferencesRepository> logger)
            : base(RepositoryScope.Global, database, logger, Infrastructure.Logging.Scope.ItemType.GlobalUserPreferences, "Core", "GlobalUserPreferences")
        {
        }
    }
}
