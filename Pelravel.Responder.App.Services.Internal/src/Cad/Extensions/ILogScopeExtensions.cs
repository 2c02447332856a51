/*
 * Adds structured logging properties to a log scope for pushed add and remove events.
 * CadEventResponse picks a handler from the event's runtime type. Every add path first applies the
 * shared fields (server push marker, entity id, etag, operation "add") and then the item type and
 * any per-type fields. The remove path sets only entity id, item type and operation "remove", with
 * no server push marker and no etag. Every helper returns an ILogScope, so the calls chain.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions;

public static class ILogScopeExtensions
{
    public static ILogScope CadEventResponse(this ILogScope scope, EventResponse response)
    {
        // Type patterns are tried from top to bottom. Any other EventResponse subtype, or the base
        // type itself, falls through to the shared fields only, and no item type is set.
        return response switch
        {
            EventResponseIncident incident => CadAddIncidentEventResponse(scope, incident),
            EventResponseUnit unit => CadAddUnitEventResponse(scope, unit),
            EventResponseUnitLocation unitLocation => CadAddUnitLocationEventResponse(scope, unitLocation),
            _ => CadEventResponseShared(scope, response)
        };
    }

    private static ILogScope CadAddIncidentEventResponse(
        this ILogScope scope,
        EventResponseIncident incident)
    {
        var incidentData = incident.Data;

        // The event component reflects which parts the incident payload carried. A null Data
        // counts as having neither part and logs "none".
        return scope.CadEventResponseShared(incident)
            .ItemType(ItemType.CadIncident)
            .IncidentAlias(incidentData)
            .EventComponents(incidentData?.IncidentDetail != null, incidentData?.IncidentSummary != null);
    }

    private static ILogScope CadAddUnitEventResponse(
        this ILogScope scope,
        EventResponseUnit unit)
    {
        var unitData = unit.Data;

        return scope.CadEventResponseShared(unit)
            .ItemType(ItemType.CadUnit)
            .CallSign(unitData)
            .EventComponents(unitData?.UnitDetail != null, unitData?.UnitSummary != null);
    }

    private static ILogScope CadAddUnitLocationEventResponse(
        this ILogScope scope,
        EventResponseUnitLocation unitLocation)
    {
        // Unit location events get a call sign but no event component, because their payload has
        // no detail or summary parts.
        return scope.CadEventResponseShared(unitLocation)
            .ItemType(ItemType.CadUnitLocation)
            .CallSign(unitLocation?.Data);
    }

    /// <summary>
    /// The item type is read from the Type enum rather than matched on the object's runtime type.
    /// </summary>
    public static ILogScope CadRemoveEventResponse(this ILogScope scope, RemoveEventResponse response)
    {
        return scope
            .ItemId(response.EntityId)
            .CadRemoveEventResponseType(response.Type)
            .CadEventOperation("remove");
    }

    private static ILogScope CadRemoveEventResponseType(
        this ILogScope scope,
        RemoveEventResponseType responseType)
    {
        // Any enum value other than the three listed maps to ItemType.Unspecified rather than
        // throwing.
        return scope.ItemType(
            responseType switch
            {
                RemoveEventResponseType.Incident => ItemType.CadIncident,
                RemoveEventResponseType.Unit => ItemType.CadUnit,
                RemoveEventResponseType.UnitLocation => ItemType.CadUnitLocation,
                _ => ItemType.Unknown
            });
    }

    private static ILogScope CadEventResponseShared(this ILogScope scope, EventResponse response)
    {
        return scope.ServerPush()
            .ItemId(response.EntityId)
            .ETag(response.Etag)
            .CadEventOperation("add");
    }

    private static ILogScope ETag(this ILogScope scope, string? eTag)
    {
        return scope.AddProperty("etag", eTag);
    }

    private static ILogScope EventComponents(this ILogScope scope, bool hasDetails, bool hasSummary)
    {
        // This switches on the two presence flags as a tuple. For example, hasDetails true and
        // hasSummary false logs "details", and both false logs "none".
        var eventComponents = (hasDetails, hasSummary) switch
        {
            (true, true) => "both",
            (true, false) => "details",
            (false, true) => "summary",
            _ => "none"
        };
        return scope.AddProperty("eventComponent", eventComponents);
    }

    private static ILogScope CallSign(
        this ILogScope scope,
        UnitLocation? unitLocation)
    {
        // A unit location carries its call sign directly as CallSignId.
        var callSign = unitLocation?.CallSignId;
        return scope.AddProperty("callSign", callSign);
    }

    private static ILogScope CallSign(
        this ILogScope scope,
        EventResponseUnitData? unitData)
    {
        // The call sign from the unit detail is preferred, with the summary's unit handle as the
        // fallback. If both are missing, callSign is passed as null.
        var callSign = unitData?.UnitDetail?.CallSign ?? unitData?.UnitSummary?.UnitHandle?.CallSign;
        return scope.AddProperty("callSign", callSign);
    }

    private static ILogScope IncidentAlias(
        this ILogScope scope,
        EventResponseIncidentData? incidentData)
    {
        // Incidents follow the same order: the detail alias first, then the summary handle's
        // alias, otherwise null.
        var alias = incidentData?.IncidentDetail?.Alias ?? incidentData?.IncidentSummary?.IncidentHandle?.Alias;
        return scope.AddProperty("incidentAlias", alias);
    }

    private static ILogScope CadEventOperation(this ILogScope scope, string eventOperation)
    {
        return scope.AddProperty("eventOperation", eventOperation);
    }
}
