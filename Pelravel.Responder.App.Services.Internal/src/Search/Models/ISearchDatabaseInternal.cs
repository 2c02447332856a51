/*
 * A search database that exposes its internal responses and accepts new ones within a search
 * update context.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchDatabaseInternal : ISearchDatabase
{
    IReadOnlyCollection<ISearchResponseInternal> ResponsesInternal { get; }

    void AddResponse(ISearchResponseInternal response, ISearchUpdateContext searchUpdateContext);
}
