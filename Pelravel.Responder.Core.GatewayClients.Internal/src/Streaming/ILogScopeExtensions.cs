/*
 * Builds structured log scope properties for streaming channel traffic. StreamingRequestOperation
 * and StreamingResponse switch on the concrete message type and tag the scope with an operation
 * kind. They then add that type's correlation id, result code, subscription or presence details,
 * and always finish with the message id and JSON type string. The private helpers each add one or
 * two named properties and return the same scope so calls chain. A null input sets the property
 * value to null rather than skipping the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming;

public static class ILogScopeExtensions
{
    /// <summary>
    /// Each case adds properties only when its payload pattern matches. The connection case also
    /// requires Payload.Distribution to be non-null, so a connection request without one gets no
    /// operation, correlation or index properties.
    /// </summary>
    public static ILogScope StreamingRequestOperation(this ILogScope scope, StreamingRequest streamingRequest)
    {
        switch (streamingRequest)
        {
            case ConnectionRequest { Payload.Distribution: { } distribution } request:
                scope
                    .SendItemOperation(ItemType.StreamingConnection)
                    .CorrelationId(request.Payload.CorrelationId)
                    .DistributionIndexes(distribution.UserStartIndex, distribution.TenantStartIndex)
                    .Presence(request.Payload.DocumentPresence?.CurrentDocuments);
                // Subscription and existing-event details are added only when the request carries
                // Events.Cad; otherwise these four properties are left out entirely rather than
                // set to null.
                if (request.Payload.Events?.Cad is { } cad)
                {
                    scope
                        .CadSubscription(cad.AdditionalSubscriptions)
                        .CadExisting(cad.Existing);
                }
                break;
            case LocationUpdateRequest { Payload: { } locationRequest }:
                scope.SendItemOperation(ItemType.Location)
                    .CorrelationId(locationRequest.CorrelationId);
                break;
            case EchoRequest { Payload: { } echoRequest }:
                scope.SendItemOperation(ItemType.StreamingEcho)
                    .CorrelationId(echoRequest.CorrelationId);
                break;
            case EventSubscriptionUpdateRequest { Payload: { } eventRequest }:
                scope.SendItemOperation(ItemType.EventSubscriptionUpdate)
                    .CorrelationId(eventRequest.CorrelationId)
                    .CadSubscription(eventRequest.Cad);
                break;
            // Unlike the other cases this one has no payload pattern, so the correlation id and
            // documents are read straight from the request.
            case PresenceUpdateRequest presenceUpdateRequest:
                scope.SendItemOperation(ItemType.PresenceRequest)
                    .CorrelationId(presenceUpdateRequest.CorrelationId)
                    .Presence(presenceUpdateRequest.CurrentDocuments);
                break;
        }

        // Every request reaches this point, whether or not a case matched, so the id and type
        // string are always added after any case-specific properties.
        return scope
            .StreamingRequestId(streamingRequest.RequestId)
            .StreamingRequestType(streamingRequest.GetJsonInheritanceTypeString());
    }

    /// <summary>
    /// Public, unlike most helpers here, so a scope can be tagged with a request type string
    /// without the rest of StreamingRequestOperation.
    /// </summary>
    public static ILogScope StreamingRequestType(this ILogScope scope, string requestType)
    {
        return scope
            .AddProperty("streamingRequestType", requestType);
    }

    /// <summary>
    /// Both properties are added even when cadSubscription is null, with null values.
    /// </summary>
    private static ILogScope CadSubscription(this ILogScope scope, CadSubscription? cadSubscription)
    {
        return scope
            .AddProperty("subscribedIncidents", cadSubscription?.IncidentDetails)
            .AddProperty("subscribedUnits", cadSubscription?.UnitDetails);
    }

    /// <summary>
    /// Logs only the ids of existing incidents and units, materialised into lists; a null
    /// cadExisting yields null for both.
    /// </summary>
    private static ILogScope CadExisting(this ILogScope scope, CadExistingEvents? cadExisting)
    {
        return scope
            .AddProperty("existingIncidents", cadExisting?.Incidents.Select(i => i.Id).ToList())
            .AddProperty("existingUnits", cadExisting?.Units.Select(i => i.Id).ToList());
    }

    private static ILogScope DistributionIndexes(this ILogScope scope, string userIndex, string tenantIndex)
    {
        return scope
            .AddProperty("distributionChangeUserIndex", userIndex)
            .AddProperty("distributionChangeTenantIndex", tenantIndex);
    }

    /// <summary>
    /// Details come from the first document only, while the count covers all of them: three
    /// documents log the first one's ids with presenceCount 3, and a null collection logs just
    /// presenceCount null.
    /// </summary>
    private static ILogScope Presence(this ILogScope scope, ICollection<DocumentPresence>? documents)
    {
        if (documents?.FirstOrDefault() is { } presence)
        {
            scope.AddProperty("presenceDocumentId", presence.DocumentId)
                .AddProperty("presenceMode", presence.DocumentMode)
                .AddProperty("presenceSectionId", presence.SectionId)
                .AddProperty("presenceSubSectionId", presence.SubSectionId);
        }

        return scope.AddProperty("presenceCount", documents?.Count);
    }

    /// <summary>
    /// Replies confirming a sent request are tagged as confirmations with their correlation id, and
    /// connection, location and error replies also add the result code and message. The other
    /// messages use the pushed item operations.
    /// </summary>
    public static ILogScope StreamingResponse(this ILogScope scope, StreamingResponse streamingResponse)
    {
        switch (streamingResponse)
        {
            case DistributionChangesResponse:
                scope.PushedItemsOperation(ItemType.DistributionChange);
                break;
            case ConnectionResponse { Payload: { } connectionResponse }:
                scope.PushedConfirmationOperation(ItemType.StreamingConnection)
                    .CorrelationId(connectionResponse.CorrelationId)
                    .ResponseCode(connectionResponse.Result)
                    .ResponseMessage(connectionResponse.Message);
                break;
            case LocationUpdateResponse { Payload: { } locationResponse }:
                scope.PushedConfirmationOperation(ItemType.LocationResponse)
                    .CorrelationId(locationResponse.CorrelationId)
                    .ResponseCode(locationResponse.Result)
                    .ResponseMessage(locationResponse.Message);
                break;
            case ErrorResponse { Payload: { } errorResponse } :
                scope.PushedConfirmationOperation(ItemType.ErrorResponse)
                    .CorrelationId(errorResponse.CorrelationId)
                    .ResponseCode(errorResponse.Result)
                    .ResponseMessage(errorResponse.Message);
                break;
            case ImmediateLocationRequest:
                scope.PushedItemOperation(ItemType.ImmediateLocationRequest);
                break;
            case EchoResponse { Payload: { } echoResponse }:
                scope.PushedConfirmationOperation(ItemType.StreamingEcho)
                    .CorrelationId(echoResponse.CorrelationId);
                break;
            case EventChanges { Payload: { } subscriptionChangeRequest }:
                // A null AddCad is logged as a count of 0 rather than null.
                scope.PushedItemOperation(ItemType.EventChanges)
                    .AddProperty("addCadCount", subscriptionChangeRequest.AddCad?.Count ?? 0)
                    .AddProperty("removeCadCount", subscriptionChangeRequest.RemoveCad?.Count ?? 0);
                break;
            case EventSubscriptionStatusResponse { Payload: { } eventResponse }:
                scope.PushedItemOperation(ItemType.EventSubscriptionStatusResponse)
                    .CorrelationId(eventResponse.CorrelationId);
                break;
            case PresenceUpdateResponse { Payload: { } presenceResponse }:
                scope.PushedItemOperation(ItemType.PresenceResponse)
                    .PresentUsers(presenceResponse.PresentUsers);
                break;
        }

        // As with requests, every response ends with its id and JSON type string, whichever case
        // matched.
        return scope
            .AddProperty("streamingResponseId", streamingResponse.ResponseId)
            .StreamingResponseType(streamingResponse);
    }

    /// <summary>
    /// The status property is added only for values defined in HttpStatusCode: a Result of 200 logs
    /// OK, while 999 or null leaves the scope unchanged.
    /// </summary>
    private static ILogScope ResponseCode(this ILogScope scope, int? code)
    {
        return code is {} statusCode && Enum.IsDefined(typeof(HttpStatusCode), statusCode) 
            ? scope.HttpStatusCode((HttpStatusCode)statusCode) 
            : scope;
    }

    private static ILogScope ResponseMessage(this ILogScope scope, string? message)
    {
        return scope.AddProperty("responseMessage", message);
    }

    private static ILogScope StreamingResponseType(this ILogScope scope, StreamingResponse streamingResponse)
    {
        return scope.AddProperty("streamingResponseType", streamingResponse.GetJsonInheritanceTypeString());
    }

    public static ILogScope StreamingRequestId(this ILogScope scope, string requestId)
    {
        return scope.AddProperty("streamingRequestId", requestId);
    }

    /// <summary>
    /// Only the number of present users is logged, and it is null when the collection is null.
    /// </summary>
    public static ILogScope PresentUsers(this ILogScope scope, ICollection<PresentUser>? presentUsers)
    {
        return scope
            .AddProperty("presentUserCount", presentUsers?.Count);
    }
}
