/*
 * Keeps search result references for each user in a versioned collection named Search and
 * ResultReferences, with each reference keyed by its ResultId.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.App.Services.Internal.Search.Repositories;

public class SearchResultReferenceRepository(IObjectDatabase database, ILogger<SearchResultReferenceRepository> logger)
    : BaseCollectionRepositoryVersioned<SearchResultReference>(RepositoryScope.UserInAgency, database, logger, ItemType.SearchResultReference, "Search", "ResultReferences", true), ISearchResultReferenceRepository
{
    /// <summary>
    /// References are keyed by ResultId, so two references with the same ResultId share one key.
    /// </summary>
    protected override string GetId(SearchResultReference value)
    {
        return value.ResultId;
    }
}
