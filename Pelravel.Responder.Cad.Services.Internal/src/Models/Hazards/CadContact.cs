/*
 * Read-only model of a premise-hazard contact that copies the name and the inserted and updated
 * timestamps from a streaming gateway DTO once, at construction.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards;

using Core.GatewayClients.Generated.Streaming;
using Cad.Services.Models.Hazards;

public class CadContact : ICadContact
{
    public CadContact(V2PremiseHazardContact dto)
    {
        ContactName = dto.Name;
        InsertedTimestamp = dto.InsertedTimestamp;
        UpdatedTimestamp = dto.UpdatedTimestamp;
    }

    public string? ContactName { get; }

    public DateTimeOffset? InsertedTimestamp { get; }

    public DateTimeOffset? UpdatedTimestamp { get; }
}
