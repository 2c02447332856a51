using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySearchResults
{
    bool WasSearchableRequest { get; }
    int TotalCount { get; }
    MasterEntity MasterEntity { get; }
    IReadOnlyList<IEntitySearchResult> Results { get; }
}
