/*
 * Adds to the public form factory a way to rebuild a search input form from an existing query.
 */
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface ISearchFormFactoryInternal : ISearchFormFactory
{
    ISearchInputForm CreateSearchInputFormFromQuery(QueryV2 searchQuery);    
}
