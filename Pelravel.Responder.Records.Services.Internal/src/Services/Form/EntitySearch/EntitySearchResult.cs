/*
 * Wraps one gateway RMS result as a search result for a given master entity, copying id and data
 * and converting each alert to EntityAlert.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch;

public class EntitySearchResult : IEntitySearchResult
{
    public EntitySearchResult(MasterEntity masterEntity, RMSResult result)
    {
        MasterEntity = masterEntity;
        Id = result.Id!;
        // A null alert list becomes an empty list, so Alerts is never null.
        Alerts = result.Alerts?.Select(x => new EntityAlert(x)).ToList<IEntityAlert>() ?? [];
        Data = result.Data;
    }

    public string Id { get; }
    public MasterEntity MasterEntity { get; }
    public IReadOnlyList<IEntityAlert> Alerts { get; }
    public object? Data { get; }
    /// <summary>
    /// Constant true for every instance of this type.
    /// </summary>
    public bool IsRmsResult => true;
}
