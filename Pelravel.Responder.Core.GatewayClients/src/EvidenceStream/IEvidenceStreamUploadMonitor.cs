using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.EvidenceStream;

public interface IEvidenceStreamUploadMonitor
{
    void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent);
    Task ChunkUploadCompleteAsync(ChunkLink chunkLink, CancellationToken token);
}
