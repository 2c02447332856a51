using System.Collections.Generic;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

/// <summary>
/// Internal view of a search database: its responses as internal models, and adding a response
/// within a search update context.
/// </summary>
public interface ISearchDatabaseInternal : ISearchDatabase
{
    new IReadOnlyCollection<ISearchResponseInternal> ResponsesInternal { get; }

    void AddResponse(ISearchResponseInternal response, ISearchUpdateContext searchUpdateContext);
}
