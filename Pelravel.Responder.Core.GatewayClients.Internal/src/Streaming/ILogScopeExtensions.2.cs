/*
 * Tags a log scope with structured properties that describe streaming channel traffic.
 * StreamingRequestOperation and StreamingResponse match the concrete message type and its payload
 * type. They mark the scope with the matching send or push operation, then add that message's
 * correlation id, result code, subscription details or counts. Whether one case matches or none,
 * both finish by adding the message id and JSON type string. The private helpers each add one or
 * two named properties and return the scope, so calls chain.
 */
using System.Linq;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming
{
    public static class ILogScopeExtensions
    {
        public static ILogScope StreamingRequestOperation(this ILogScope scope, StreamingRequest streamingRequest)
        {
            // The nested switches use type patterns, which match only non-null values, so a null
            // payload, Events or Cad at any level quietly skips the deeper properties.
            switch (streamingRequest)
            {
                case ConnectionRequest it: 
                    switch (it.Payload)
                    {
                        // A connection request is tagged only when its payload carries a
                        // Distribution. Without one, no operation, correlation id or indexes are
                        // added, and the CAD details below are skipped as well.
                        case ConnectionRequestPayload { Distribution: { } distribution } cr0: DistributionIndexes(scope.SendItemOperation(ItemType.Subscription).CorrelationId(cr0.CorrelationId), distribution.UserStartIndex, distribution.TenantStartIndex);
                            switch (cr0.Events)
                            {
                                case Events e1: switch (e1.Cad)
                                    {
                                        // Reached only when both Events and Events.Cad are
                                        // non-null. The subscription properties are added first
                                        // and the existing-event ids after them.
                                        case Cad c1: CadExisting(CadSubscription(scope, c1.AdditionalSubscriptions), c1.Existing); break;
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                case LocationUpdateRequest it: 
                    switch (it.Payload)
                    {
                        case LocationUpdateRequestPayload cr1: scope.SendItemOperation(ItemType.Location).CorrelationId(cr1.CorrelationId);
                            break;
                    }
                    break;
                case EchoRequest it: 
                    switch (it.Payload)
                    {
                        case EchoRequestPayload cr2: scope.SendItemOperation(ItemType.Echo).CorrelationId(cr2.CorrelationId);
                            break;
                    }
                    break;
                case EventSubscriptionUpdateRequest it: 
                    switch (it.Payload)
                    {
                        // The Cad subscription is logged even when it is null, as two null-valued
                        // properties, because CadSubscription adds them regardless.
                        case EventSubscriptionUpdateRequestPayload cr3: CadSubscription(scope.SendItemOperation(ItemType.UpdateSubscription).CorrelationId(cr3.CorrelationId), cr3.Cad);
                            break;
                    }
                    break;
            }
                   
            // Every request reaches this point, so the id and type string are added after any
            // case-specific properties, even for request types that no case handles.
            return scope
                .StreamingRequestId(streamingRequest.RequestId)
                .StreamingRequestType(streamingRequest.GetJsonInheritanceTypeString());    
        }

        public static ILogScope StreamingRequestType(this ILogScope scope, string requestType)
        {
            return scope.AddProperty("streamingRequestType", requestType);
        }
        
        /// <summary>
        /// Adds both properties whatever the input; a null subscription yields null for each.
        /// </summary>
        private static ILogScope CadSubscription(this ILogScope scope, CadSubscription? cadSubscription)
        {
            return scope
                .AddProperty("subscribedIncidents", cadSubscription?.IncidentDetails )
                .AddProperty("subscribedUnits", cadSubscription?.UnitDetails );
        }
    
        /// <summary>
        /// Logs only the ids of existing incidents and units, as lists; a null cadExisting gives
        /// null for both.
        /// </summary>
        private static ILogScope CadExisting(this ILogScope scope, CadExistingEvents? cadExisting)
        {
            return scope
                .AddProperty("existingIncidents", cadExisting?.Incidents.Select(i => i.Id).ToList())
                .AddProperty("existingUnits", cadExisting?.Units.Select(i => i.Id).ToList());
        }

        private static ILogScope DistributionIndexes(this ILogScope scope, string? userIndex, string? tenantIndex)
        {
            return scope
                .AddProperty("distributionChangeUserIndex", userIndex)
                .AddProperty("distributionChangeTenantIndex", tenantIndex);   
        } 
        
        
        /// <summary>
        /// Replies to sent requests are tagged as confirmations with their correlation id.
        /// Server-initiated messages use the pushed item operations and have no correlation id.
        /// </summary>
        public static ILogScope StreamingResponse(this ILogScope scope, StreamingResponse streamingResponse)
        {
            switch (streamingResponse)
            {
                // Distribution changes use the plural pushed-items operation and add no
                // correlation id.
                case DistributionChangesResponse:
                    scope.PushedItemsOperation(ItemType.DistributionChanges);
                    break;
                // The payload must be a MessageResponsePayload. A connection response with a null
                // or different payload gets only the id and type added below.
                case ConnectionResponse { Payload: MessageResponsePayload operationResult }:
                    scope
                        .PushedConfirmationOperation(ItemType.Subscription)
                        .CorrelationId(operationResult.CorrelationId)
                        .ResponseCode(operationResult.Result)
                        .ResponseMessage(operationResult.Message);
                    break;
                
                case LocationUpdateResponse { Payload: MessageResponsePayload operationResult }:
                    scope
                        .PushedConfirmationOperation(ItemType.Location)
                        .CorrelationId(operationResult.CorrelationId)
                        .ResponseCode(operationResult.Result)
                        .ResponseMessage(operationResult.Message);
                    break;
                
                case ErrorResponse { Payload: ErrorResponsePayload operationResult }:
                    scope
                        .PushedConfirmationOperation(ItemType.Error)
                        .CorrelationId(operationResult.CorrelationId)
                        .ResponseCode(operationResult.Result)
                        .ResponseMessage(operationResult.Message);
                    break;
                
                case ImmediateLocationRequest:
                    scope
                        .PushedItemOperation(ItemType.ImmediateLocation);
                    break;

                case EchoResponse { Payload: EchoResponsePayload operationResult }:
                    scope
                        .PushedConfirmationOperation(ItemType.Echo)
                        .CorrelationId(operationResult.CorrelationId);
                    break;
                
                // Missing lists count as 0 rather than null: an AddCad of two items and a null
                // RemoveCad log addCadCount 2 and removeCadCount 0.
                case EventChanges { Payload: not null } eventChanges:
                    scope
                        .PushedItemOperation(ItemType.Change)
                        .AddProperty("addCadCount", eventChanges.Payload?.AddCad?.Count ?? 0)
                        .AddProperty("removeCadCount", eventChanges.Payload?.RemoveCad?.Count ?? 0);
                    break;
            }    
            
            // As with requests, the id and type string are added whichever case matched.
            return scope
                .AddProperty("streamingResponseId", streamingResponse.ResponseId)
                .StreamingResponseType(streamingResponse);
        }

        /// <summary>
        /// Adds a status only for values defined in HttpStatusCode: a Result of 200 logs OK, while
        /// 999 or null leaves the scope unchanged.
        /// </summary>
        private static ILogScope ResponseCode(this ILogScope scope, int? code)
        {
            if (code.HasValue && System.Enum.IsDefined(typeof(System.Net.HttpStatusCode), code))
            {
                scope.HttpStatusCode((System.Net.HttpStatusCode) code);
            }

            return scope;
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
    }
}
