/*
 * Declares a read-only view of the login browser type and a repository for Preferences. The
 * repository derives from a versioned item repository base and passes it a session scope, the
 * Settings item type, the names "Core" and "UserPreferences", and a true flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories;

public interface IGlobalPreferences
{
    BrowserType LoginBrowserType { get; }
}

public class UserPreferencesRepository : BaseItemRepositoryVersioned<Preferences>, IUserPreferencesRepository
{
    /// <summary>
    /// Only the database and logger vary between instances; every other base argument is fixed
    /// here.
    /// </summary>
    public UserPreferencesRepository(IObjectDatabase database, ILogger<UserPreferencesRepository> logger) 
        : base(RepositoryScope.Session, database, logger, ItemType.Settings, "Core", "UserPreferences", true)
    {
    }
}
