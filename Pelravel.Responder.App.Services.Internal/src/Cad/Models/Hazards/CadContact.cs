/*
 * Immutable copy of a premise-hazard contact's name and insert and update timestamps, taken from
 * the streamed record.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards;

public class CadContact : ICadContact
{
    public CadContact(V2PremiseHazardContact dto)
    {
        ContactName = dto.Name;
        InsertedTimestamp = dto.InsertedTimestamp;
        UpdatedTimestamp = dto.UpdatedTimestamp;
    }

    public string ContactName { get; }
    /// <summary>
    /// Null when the record has no timestamp.
    /// </summary>
    public DateTimeOffset? InsertedTimestamp { get; }
    public DateTimeOffset? UpdatedTimestamp { get; }
}
