/*
 * Wraps a gateway search response for one master entity. Passing null, the default, marks the
 * request as not searchable and gives a zero count and no results; otherwise each raw result
 * becomes an EntitySearchResult for the same master entity.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch;

public class EntitySearchResults : IEntitySearchResults
{
    public EntitySearchResults(MasterEntity masterEntity, SearchResults? results = null)
    {
        MasterEntity = masterEntity;
        if (results != null)
        {
            WasSearchableRequest = true;
            // Taken from the server response, not counted from Results.
            TotalCount = results.TotalCount;
            Results = results.Results.Select(x => new EntitySearchResult(masterEntity, x))
                .ToList<IEntitySearchResult>();
        }
        else
        {
            WasSearchableRequest = false;
            TotalCount = 0;
            Results = new List<IEntitySearchResult>();
        }
    }

    public bool WasSearchableRequest { get; }
    public int TotalCount { get; }
    public MasterEntity MasterEntity { get; }
    public IReadOnlyList<IEntitySearchResult> Results { get; }
}
