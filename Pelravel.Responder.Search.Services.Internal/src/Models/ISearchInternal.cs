/*
 * Internal search model exposing its query, databases and a lock object, with methods that add
 * responses, apply updates and record submit and pending-response states.
 */
using DynamicData;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface ISearchInternal :
    ISearch
{
    object Lock { get; }

    new IReadOnlyCollection<ISearchDatabaseInternal> DatabasesInternal { get; }

    QueryV2 Query { get; }

    void AddSearchResponse(ISearchResponseInternal response);

    /// <summary>
    /// Changes run in a callback given an ISearchUpdateContext, which holds actions and events
    /// until the update completes.
    /// </summary>
    void Update(Action<ISearchUpdateContext> update);

    void NotifySubmitSuccess(QueryV2 query);

    void NotifySubmitFailure(string? message = null);

    void NotifyPendingResponse();

    void NotifyPendingResponsesDownloaded();
}
