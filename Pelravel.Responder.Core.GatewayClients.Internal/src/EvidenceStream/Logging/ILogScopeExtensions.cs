/*
 * Adds chunk details as named properties on a log scope for per-chunk upload logging. ChunkLink
 * chains the four single-value helpers (number, method, start and length), calling each on the
 * scope the previous one returned, so all four land under their fixed property names.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.EvidenceStream.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope ChunkMethod(this ILogScope scope, ChunkHttpMethod method)
    {
        return scope.AddProperty("chunkMethod", method);
    }

    public static ILogScope ChunkLink(this ILogScope scope, ChunkLink chunkLink)
    {
        return scope
            .ChunkNumber(chunkLink.ChunkNumber)
            .ChunkMethod(chunkLink.Method)
            .ChunkStart(chunkLink.Start)
            .ChunkLength(chunkLink.Length);
    }

    public static ILogScope ChunkNumber(this ILogScope scope, long chunk)
    {
        return scope.AddProperty("chunkNumber", chunk);
    }

    public static ILogScope ChunkStart(this ILogScope scope, long start)
    {
        return scope.AddProperty("chunkStart", start);
    }

    public static ILogScope ChunkLength(this ILogScope scope, long length)
    {
        return scope.AddProperty("chunkLength", length);
    }
}
