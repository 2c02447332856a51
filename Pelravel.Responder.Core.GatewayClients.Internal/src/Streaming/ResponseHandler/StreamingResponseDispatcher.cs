/*
 * Routes each incoming streaming response to every handler registered for its exact runtime type.
 * Registration groups handlers per type in a concurrent map. Dispatch looks up the response's
 * concrete type, starts all of that type's handlers together and awaits them, or logs a warning
 * when there are none.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming.ResponseHandler;

public class StreamingResponseDispatcher(ILogger<StreamingResponseDispatcher> logger) : IStreamingResponseDispatcher, IStreamingResponseRegister
{
    private readonly ConcurrentDictionary<Type, ResponseTypeHandler> _handlers = new ConcurrentDictionary<Type, ResponseTypeHandler>();

    public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler)
        where T : StreamingResponse
    {
        _handlers.GetOrAdd(typeof(T), _ => new ResponseTypeHandler()).Register(responseHandler);
    }

    public async Task DispatchResponseAsync(StreamingResponse response, CancellationToken cancellationToken)
    {
        // The lookup uses the concrete runtime type, so a handler registered for a base type does
        // not receive derived responses.
        if (_handlers.TryGetValue(response.GetType(), out ResponseTypeHandler? h))
        {
            await h.HandleAsync(response, cancellationToken);
        }
        else
        {
            logger.LogWarning("No handler for streaming response type {responseType}", response.GetType().Name);
        }
    }

    class ResponseTypeHandler()
    {
        private readonly List<StreamingResponseHandler<StreamingResponse>> _handlers =
            new List<StreamingResponseHandler<StreamingResponse>>();

        public void Register<T>(StreamingResponseHandler<T> responseHandler)
            where T : StreamingResponse
        {
            // Wraps the typed handler in a cast so all handlers share one list; dispatch only
            // passes responses of type T here, so the cast holds.
            _handlers.Add((response, cancellationToken) => responseHandler((T)response, cancellationToken));
        }

        public async Task HandleAsync(StreamingResponse response, CancellationToken cancellationToken)
        {
            await Task.WhenAll(_handlers.Select(handler => handler(response, cancellationToken)));
        }
    }
}
