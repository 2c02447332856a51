/*
 * These extensions build structured log scopes for communications work by adding named properties
 * to an ILogScope and passing the scope along so that calls chain. They are layered. Operation
 * sets category Comms and an operation value. ClientPull, ClientPush, ServerPush and the WebSocket
 * and HTTP helpers choose that value. The item helpers then add a pull, push or server-push type
 * and the item type, and their overloads add an item id or ids. Other helpers copy request
 * identifiers, ETags, HTTP status, token state and WebSocket message content into properties.
 */
using System.Net;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Json;

namespace Pelravel.Responder.Infrastructure.Comms.Logging
{
    public static class ILogScopeExtensions
    {
        //Comms log scopes
        public static ILogScope Operation(this ILogScope scope, CommsOperation operation)
        {
            return scope
                .OperationCategory(OperationCategory.Comms)
                .AddProperty("operation", operation);
        }

        /// <summary>
        /// Stores the service name under "serverService" and does not touch the operation or the
        /// category.
        /// </summary>
        public static ILogScope ServerService(this ILogScope scope, LoggingServiceName serviceName)
        {
            return scope.AddProperty("serverService", serviceName);
        }

        /// <summary>
        /// These three helpers only choose the CommsOperation value. The item helpers below build
        /// on them.
        /// </summary>
        public static ILogScope ClientPull(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.ClientPull);
        }

        public static ILogScope ClientPush(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.ClientPush);
        }

        public static ILogScope ServerPush(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.ServerPush);
        }

        /// <summary>
        /// Only the response id is copied from the response.
        /// </summary>
        public static ILogScope AddWebSocketResponseDetails(this ILogScope scope, ClientWebSocketResponse response)
        {
            return scope
                .WebSocketResponseId(response.Id);
        }

        public static ILogScope ClientPullType(this ILogScope scope, ClientPullType clientPullType)
        {
            return scope.AddProperty("clientPullType", clientPullType);
        }
        public static ILogScope ClientPushType(this ILogScope scope, ClientPushType clientPushType)
        {
            return scope.AddProperty("clientPushType", clientPushType);
        }

        public static ILogScope ServerPushType(this ILogScope scope, ServerPushType serverPushType)
        {
            return scope.AddProperty("serverPushType", serverPushType);
        }

        /// <summary>
        /// A liveness check is a client pull with no item type or id.
        /// </summary>
        public static ILogScope CheckLivenessOperation(this ILogScope scope)
        {
            return scope
                .ClientPull()
                .ClientPullType(Logging.ClientPullType.CheckLiveness);
        }

        /// <summary>
        /// Tracing GetItemOperation(type) gives category Comms, operation ClientPull and
        /// clientPullType GetItem, then adds whatever ItemType records.
        /// </summary>
        public static ILogScope GetItemOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ClientPull()
                .ClientPullType(Logging.ClientPullType.GetItem)
                .ItemType(itemType);
        }

        /// <summary>
        /// Adds the item id on top of the properties set by the single-argument overload.
        /// </summary>
        public static ILogScope GetItemOperation(this ILogScope scope, ItemType itemType, string itemId)
        {
            return scope
                .GetItemOperation(itemType)
                .ItemId(itemId);
        }

        public static ILogScope GetItemsOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ClientPull()
                .ClientPullType(Logging.ClientPullType.GetItems)
                .ItemType(itemType);
        }

        /// <summary>
        /// Adds the list of requested ids through ItemIds on top of the base GetItems properties.
        /// </summary>
        public static ILogScope GetItemsOperation(this ILogScope scope, ItemType itemType, IEnumerable<string> itemIds)
        {
            return scope
                .GetItemsOperation(itemType)
                .ItemIds(itemIds);
        }

        /// <summary>
        /// The create, send and delete helpers mirror the pull helpers on the push side. Each has
        /// an overload that adds an item id.
        /// </summary>
        public static ILogScope CreateItemOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ClientPush()
                .ClientPushType(Logging.ClientPushType.CreateItem)
                .ItemType(itemType);
        }

        public static ILogScope CreateItemOperation(this ILogScope scope, ItemType itemType, string itemId)
        {
            return scope
                .CreateItemOperation(itemType)
                .ItemId(itemId);
        }

        public static ILogScope SendItemOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ClientPush()
                .ClientPushType(Logging.ClientPushType.SendItem)
                .ItemType(itemType);
        }

        public static ILogScope SendItemOperation(this ILogScope scope, ItemType itemType, string itemId)
        {
            return scope
                .SendItemOperation(itemType)
                .ItemId(itemId);
        }

        public static ILogScope DeleteItemOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ClientPush()
                .ClientPushType(Logging.ClientPushType.DeleteItem)
                .ItemType(itemType);
        }

        public static ILogScope DeleteItemOperation(this ILogScope scope, ItemType itemType, string itemId)
        {
            return scope
                .DeleteItemOperation(itemType)
                .ItemId(itemId);
        }
       
         /// <summary>
         /// The server-push helpers take only an item type. None of them has an id overload.
         /// </summary>
         public static ILogScope PushedConfirmationOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ServerPush()
                .ServerPushType(Logging.ServerPushType.Confirmation)
                .ItemType(itemType);
        }

        public static ILogScope PushedItemOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ServerPush()
                .ServerPushType(Logging.ServerPushType.PushItem)
                .ItemType(itemType);
        }

        public static ILogScope PushedItemsOperation(this ILogScope scope, ItemType itemType)
        {
            return scope
                .ServerPush()
                .ServerPushType(Logging.ServerPushType.PushItems)
                .ItemType(itemType);
        }

        /// <summary>
        /// The correlation id, request id and ETag helpers each store their string argument
        /// unchanged under their own key.
        /// </summary>
        public static ILogScope CorrelationId(this ILogScope scope, string correlationId)
        {
            return scope.AddProperty("correlationId", correlationId);
        }

        public static ILogScope RequestId(this ILogScope scope, string requestId)
        {
            return scope.AddProperty("requestId", requestId);
        }

        public static ILogScope RequestETag(this ILogScope scope, string requestETag)
        {
            return scope.AddProperty("requestETag", requestETag);
        }

        public static ILogScope ResponseETag(this ILogScope scope, string responseETag)
        {
            return scope.AddProperty("responseETag", responseETag);
        }

        public static ILogScope HttpOperation(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.Http);
        }

        public static ILogScope HttpMethod(this ILogScope scope, HttpMethod httpMethod)
        {
            return scope.AddProperty("httpMethod", httpMethod);
        }

        public static ILogScope HttpUrl(this ILogScope scope, Uri httpUrl)
        {
            return scope.AddProperty("httpUrl", httpUrl);
        }

        /// <summary>
        /// A null request is allowed, and the method is then logged as null. The URL is recorded
        /// only when the option is Full, so any other option keeps URLs out of the log.
        /// </summary>
        public static ILogScope HttpOperation(this ILogScope scope, HttpRequestMessage request,
            HttpLoggingOption loggingOptionOption)
        {
            scope.HttpOperation()
                .HttpMethod(request?.Method);

            if (loggingOptionOption == HttpLoggingOption.Full)
                scope.HttpUrl(request?.RequestUri);

            return scope;
        }

        /// <summary>
        /// Two properties are kept. For 404, httpStatusMessage holds the enum value NotFound and
        /// httpStatusCode holds 404. With a null status, only httpStatusMessage is added, with a
        /// null value.
        /// </summary>
        public static ILogScope HttpStatusCode(this ILogScope scope, HttpStatusCode? statusCode)
        {
            scope.AddProperty("httpStatusMessage", statusCode);

            if (statusCode != null)
                scope.AddProperty("httpStatusCode", (int) statusCode);

            return scope;
        }

        /// <summary>
        /// A null response leads to a null status, so only the null httpStatusMessage is logged.
        /// </summary>
        public static ILogScope HttpResponse(this ILogScope scope, HttpResponseMessage response)
        {
            return scope.HttpStatusCode(response?.StatusCode);
        }

        public static ILogScope WebSocketResponseId(this ILogScope scope, string responseId)
        {
            return scope.AddProperty("webSocketResponseId", responseId);
        }

        public static ILogScope WebSocketConnectOperation(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.WebSocketConnect);
        }

        public static ILogScope WebSocketSendOperation(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.WebSocketSend);
        }

        public static ILogScope WebSocketReceiveOperation(this ILogScope scope)
        {
            return scope.Operation(CommsOperation.WebSocketReceive);
        }

        public static ILogScope UserTokens(this ILogScope scope, IUserTokens tokens)
        {
            // A null tokens object still adds all four properties, each with a null value.
            return scope.AddProperty("tokenCorrelationId", tokens?.CorrelationId)
                .AddProperty("tokenAuthenticationTime", tokens?.AuthenticationTime)
                .AddProperty("tokenReceiveTime", tokens?.ReceivedTime)
                .AddProperty("tokenAccessTokenExpiration", tokens?.AccessTokenExpiration);
        }

        public static ILogScope UserTokensWithExpiry(this ILogScope scope, IUserTokens tokens)
        {
            // Adds three validity fields on top of the four token properties from UserTokens.
            return scope.UserTokens(tokens)
                .AddProperty("tokenIsAccessValid", tokens?.IsAccessValid)
                .AddProperty("tokenEffectiveAccessTokenExpiration", tokens?.EffectiveAccessTokenExpiration)
                .AddProperty("tokenAuthenticationFailed", tokens?.AuthenticationFailed);
        }
        
        /// <summary>
        /// The start and end helpers differ only in the event type they set, which marks where an
        /// operation's detail logging begins and ends.
        /// </summary>
        public static ILogScope StartOperationDetails(this ILogScope scope)
        {
            return scope.EventType("StartOperationDetails");
        }

        public static ILogScope EndOperationDetails(this ILogScope scope)
        {
            return scope.EventType("EndOperationDetails");
        }

        /// <summary>
        /// The message text is logged twice, once raw and once as the result of TryToFormattedJson.
        /// </summary>
        public static ILogScope AddTraceContentProperties(this ILogScope scope, ClientWebSocketMessage message)
        {
            var messageText = message.Message;
            return scope
                .AddProperty("webSocketContentString", messageText)
                .AddProperty("webSocketContentJson", JsonTextUtils.TryToFormattedJson(messageText));
        }
    }
}
