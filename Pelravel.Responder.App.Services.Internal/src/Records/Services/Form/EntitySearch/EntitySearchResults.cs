/*
 * Wraps a records-system search response for one master entity, turning each returned match into
 * an EntitySearchResult tagged with that entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class EntitySearchResults : IEntitySearchResults
{
    public EntitySearchResults(MasterEntity masterEntity, SearchResults? results = null)
    {
        MasterEntity = masterEntity;

        // A present response marks the request as searchable and takes the server's TotalCount,
        // which need not equal the number of results returned.
        if (results is not null)
        {
            WasSearchableRequest = true;
            TotalCount = results.TotalCount;
            Results = results.Results
                .Select(x => new EntitySearchResult(masterEntity, x))
                .ToList<IEntitySearchResult>();
        }
        else
        {
            // With no response, the result reports a non-searchable request with a count of zero
            // and an empty list rather than null.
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
