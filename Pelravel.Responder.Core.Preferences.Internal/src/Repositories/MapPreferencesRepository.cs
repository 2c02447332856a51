/*
 * Stores map preferences, namely the basemap and per-layer settings, in the user scope through the
 * versioned base repository. The preferences service caches the loaded value, uses an empty
 * MapPreferences when none is saved, and writes changes through its map wrapper.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public class MapPreferencesRepository : BaseItemRepositoryVersioned<MapPreferences>, IMapPreferencesRepository
    {
        public MapPreferencesRepository(IObjectDatabase database, ILogger<MapPreferencesRepository> logger) : base(RepositoryScope.UserInAgency, database, logger, Infrastructure.Logging.Scope.ItemType.MapPreferences,
            "Mapping", "MapPreferences", true)
        {
        }
    }
}
