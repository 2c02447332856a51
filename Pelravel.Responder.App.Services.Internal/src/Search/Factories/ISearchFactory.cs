/*
 * Creates searches either unsubmitted from an input form, or asynchronously from a downloaded
 * query, where the form is Lazy and only built once its Value is read.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface ISearchFactory
{
    ISearchInternal CreateUnSubmittedSearch(ISearchInputForm searchInputForm);

    Task<ISearchInternal> CreateSearchAsync(Lazy<ISearchInputForm> searchInputForm, QueryV2 oneHHQuery, CancellationToken cancellationToken = default);
}
