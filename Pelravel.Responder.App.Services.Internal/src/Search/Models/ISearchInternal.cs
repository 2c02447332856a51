/*
 * The internal search model exposes a lock object, its databases and its query, and applies
 * changes through Update with an update context. Its Notify methods record submit success with the
 * returned query, submit failure with an optional message, and pending or downloaded responses.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchInternal : ISearch, IAssociateIncident, IFilterable, IDisposable
{
    object Lock { get; }
    
    IReadOnlyCollection<ISearchDatabaseInternal> DatabasesInternal { get; }
    
    QueryV2 Query { get; }

    void AddSearchResponse(ISearchResponseInternal response);

    void Update(Action<ISearchUpdateContext> update);
    
    void NotifySubmitSuccess(QueryV2 query);
    
    void NotifySubmitFailure(string message = null);

    void NotifyPendingResponse();

    void NotifyPendingResponsesDownloaded();
}
