/*
 * The item repositories that the user preferences service reads and writes: the local-user and
 * global-user copies of the display preferences, the CAD book-on details, the monitored areas and
 * the map preferences.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public interface IUserPreferencesRepository : IItemRepository<Internal.Preferences>
    {
    }

    public interface IGlobalUserPreferencesRepository : IItemRepository<Internal.Preferences>
    {
    }

    public interface ICadBookOnParamsRepository : IItemRepository<CadBookOnUserParams>
    {
    }

    public interface ICadMonitorAreasRepository : IItemRepository<ICollection<string>>
    {
    }

    public interface IMapPreferencesRepository : IItemRepository<MapPreferences>
    {
    }
}
