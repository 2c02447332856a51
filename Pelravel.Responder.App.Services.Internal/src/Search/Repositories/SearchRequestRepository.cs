/*
 * Stores the user's QueryV2 search requests in a versioned collection kept per user, named Search
 * and RequestsV2, with each query's Id as its key.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.App.Services.Internal.Search.Repositories;

    public class SearchRequestRepository(IObjectDatabase database, ILogger<SearchRequestRepository> logger)
        : BaseCollectionRepositoryVersioned<QueryV2>(RepositoryScope.UserInAgency, database, logger, ItemType.SearchRequest, "Search", "RequestsV2", true), ISearchRequestRepository
    {
        /// <summary>
        /// Supplies the key the base repository uses for each stored query.
        /// </summary>
        protected override string GetId(QueryV2 query)
        {
            return query.Id;
        }
    }
