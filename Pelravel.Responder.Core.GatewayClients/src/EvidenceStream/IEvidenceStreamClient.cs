using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.EvidenceStream;

public interface IEvidenceStreamClient
{
    Task UploadAsync(
        Stream sourceStream,
        IReadOnlyCollection<ChunkLink> chunkLinks,
        IEvidenceStreamUploadMonitor monitor,
        CancellationToken cancellationToken);
    Task DownloadAsync(Stream resultStream, Uri evidenceUri, CancellationToken cancellationToken);
    Task<bool> IsUriValid(Uri evidenceUri, CancellationToken cancellationToken);
}
