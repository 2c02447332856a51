/*
 * Holds the local-user copy of user preferences. When present, it overrides the global-user copy
 * during LoadCoreAsync, and every later preference change is saved to both copies.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class UserPreferencesRepository : BaseUserPreferencesRepository, IUserPreferencesRepository
    {
        public UserPreferencesRepository(IObjectDatabase database, ILogger<UserPreferencesRepository> logger) : base(RepositoryScope.UserOnly, database, logger, Infrastructure.Logging.Scope.ItemType.UserPreferences,
            "Core", "UserPreferences")
        {
        }
    }
}
