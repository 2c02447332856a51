/*
 * One entity found by a search or retrieval: its id, entity type, alerts, optional associated
 * record DTOs, raw data and whether it came from RMS.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySearchResult
{
    string Id { get; }
    MasterEntity MasterEntity { get; }
    IReadOnlyList<IEntityAlert> Alerts { get; }
    ICollection<AssociatedRecord>? AssociatedRecordsDtos { get; }
    object? Data { get; }
    bool IsRmsResult { get; }
}
