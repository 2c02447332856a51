/*
 * Wraps one records-system match with the master entity it was searched for, keeping its id, raw
 * data and associated record DTOs and converting each alert.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class EntitySearchResult : IEntitySearchResult
{
    public EntitySearchResult(MasterEntity masterEntity, RMSResult result)
    {
        MasterEntity = masterEntity;
        Id = result.Id;
        // A null alert collection becomes an empty list, so callers never see null alerts.
        Alerts = result.Alerts is null ? [] : result.Alerts.Select(x => new EntityAlert(x)).ToList();
        Data = result.Data;
        AssociatedRecordsDtos = result.AssociatedRecords;
    }
    public string Id { get; }
    public MasterEntity MasterEntity { get; }
    public IReadOnlyList<IEntityAlert> Alerts { get; }
    public ICollection<AssociatedRecord> AssociatedRecordsDtos { get; }
    public object? Data { get; }
    /// <summary>
    /// Always true, which marks this result as coming from the records system.
    /// </summary>
    public bool IsRmsResult => true;
}
