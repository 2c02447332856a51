/*
 * Maps the header category of a search response to the database the result came from.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class HeaderCategoryExtensions
{
    /// <summary>
    /// Rms maps to Rms, and CommonQuery and Statelink map to CommonQuery. Any other value, including
    /// a null category, falls through to Other.
    /// </summary>
    public static SearchDatabaseCategory ToSearchDatabaseCategory(this HeaderCategory? category) =>
        category switch
        {
            HeaderCategory.Rms => SearchDatabaseCategory.Rms,
            HeaderCategory.CommonQuery => SearchDatabaseCategory.CommonQuery,
            HeaderCategory.Statelink => SearchDatabaseCategory.CommonQuery,
            _ => SearchDatabaseCategory.Other
        };
}
