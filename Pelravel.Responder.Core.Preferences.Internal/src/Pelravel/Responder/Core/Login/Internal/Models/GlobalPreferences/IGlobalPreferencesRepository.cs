/*
 * The item repository that holds the global login browser type and camera address.
 */
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences
{
    public interface IGlobalPreferencesRepository : IItemRepository<SavedGlobalPreferences>
    {
    }
}
