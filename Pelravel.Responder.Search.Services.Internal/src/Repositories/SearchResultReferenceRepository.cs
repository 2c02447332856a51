/*
 * Stores SearchResultReference records per device in the versioned "Search"/"ResultReferences"
 * collection, on the same base repository as the search-request store.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal.Repositories
{
	public class SearchResultReferenceRepository : BaseCollectionRepositoryVersioned<SearchResultReference>, ISearchResultReferenceRepository
	{
		public SearchResultReferenceRepository(IObjectDatabase database,
			ILogger<SearchResultReferenceRepository> logger)
			: base(RepositoryScope.Device, database, logger, ItemType.SearchResultReference, "Search", "ResultReferences", true)
		{
		}

		/// <summary>
		/// Records are keyed by ResultId, so each reference is found by the result id it holds.
		/// </summary>
		protected override string GetId(SearchResultReference value)
		{
			return value.ResultId;
		}
	}
}
