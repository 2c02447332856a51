/*
 * Extends the public search form factory with one internal method that rebuilds an
 * ISearchInputForm from a QueryV2 already held.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public interface ISearchFormFactoryInternal : ISearchFormFactory
{
    /// <summary>
    ///     Creates a search input form from query.
    /// </summary>
    /// <param name="searchQuery">The search query.</param>
    /// <returns>The <see cref="ISearchInputForm"/>.</returns>
    ISearchInputForm CreateSearchInputFormFromQuery(QueryV2 searchQuery);
}
