/*
 * Maps the header category of a search response to the database the result came from.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class HeaderCategoryExtensions
{
    /// <summary>
    /// WLAN and PMAPS map to Rms, and CJIS and NHTSA map to None. Any other value, including a null
    /// category, falls through to Nlets.
    /// </summary>
    public static SearchDatabaseCategory ToSearchDatabaseCategory(this HeaderCategory? category) =>
        category switch
        {
            HeaderCategory.WLAN => SearchDatabaseCategory.Rms,
            HeaderCategory.PMAPS => SearchDatabaseCategory.Rms,
            HeaderCategory.CJIS => SearchDatabaseCategory.None,
            HeaderCategory.NHTSA => SearchDatabaseCategory.None,
            _ => SearchDatabaseCategory.Nlets
        };
}
