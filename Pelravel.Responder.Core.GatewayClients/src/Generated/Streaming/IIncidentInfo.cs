/*
 * What a unit's assigned or stacked incident carries in both of its forms, the handle of a unit
 * summary and the feed of a unit's details: the incident's entity id and its alias. An entry
 * without an entity id names no incident.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

public interface IIncidentInfo
{
    string EntityId { get; }

    string Alias { get; }

    bool IsValid => !string.IsNullOrEmpty(EntityId);
}
