/*
 * Async callback for one StreamingResponse subtype; the contravariant T lets a base-type handler
 * serve derived responses.
 */
namespace Pelravel.Responder.Core.GatewayClients.Streaming;

using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System.Threading;

public delegate Task StreamingResponseHandler<in T>(T response, CancellationToken cancellationToken) where T : StreamingResponse;
