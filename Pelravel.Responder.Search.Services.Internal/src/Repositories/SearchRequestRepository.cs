/*
 * Stores QueryV2 search requests per device in the versioned "Search"/"RequestsV2" collection,
 * keyed by each query's Id.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Search.Services.Internal.Repositories
{
	public class SearchRequestRepository : BaseCollectionRepositoryVersioned<QueryV2>, ISearchRequestRepository
	{
		public SearchRequestRepository(IObjectDatabase database,
			ILogger<SearchRequestRepository> logger)
			: base(RepositoryScope.Device, database, logger, ItemType.SearchV2Request, "Search", "RequestsV2", true)
		{
		}

		/// <summary>
		/// Gives the base repository the key for each query, which is the query's own Id returned
		/// as is.
		/// </summary>
		protected override string GetId(QueryV2 query)
		{
			return query.Id;
		}
	}
}
