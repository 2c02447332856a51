/*
 * Creates internal searches in two ways: synchronously from an input form before anything is sent,
 * or asynchronously once a QueryV2 for the search exists.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

/// <summary>
/// CreateSearchAsync receives the form as a Lazy, so the form is only built if the implementation
/// reads its Value; ISearchFormFactoryInternal can build one from a QueryV2.
/// </summary>
public interface ISearchFactory
{
    /// <summary>
    ///     Creates an un-submitted search.
    /// </summary>
    /// <param name="searchInputForm">The search input form.</param>
    /// <returns>The search</returns>
    ISearchInternal CreateUnSubmittedSearch(ISearchInputForm searchInputForm);

    /// <summary>
    ///     Creates a search submission asynchronously.
    /// </summary>
    /// <param name="searchInputForm">The search input form.</param>
    /// <param name="oneHHQuery">The <see cref="QueryV2"/> for this search.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The search.</returns>
    Task<ISearchInternal> CreateSearchAsync(
        Lazy<ISearchInputForm> searchInputForm,
        QueryV2 oneHHQuery,
        CancellationToken cancellationToken = default);
}
