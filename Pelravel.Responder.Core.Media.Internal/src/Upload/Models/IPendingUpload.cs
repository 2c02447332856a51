/*
 * Describes one upload in progress: its identity, file and import details, and the chunk links
 * still to send. Its calls move the upload through preparing, initialising, sending chunks,
 * completing and verifying. Other calls handle restarts after expiry or errors, and SaveAsync
 * persists the upload.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Upload;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Models;

public interface IPendingUpload
{
    IUploadMonitorInternal UploadMonitor { get; }

    string Id { get; }

    string EvidenceId { get; }

    string FileName { get; }

    DateTimeOffset StartTime { get; }

    DateTimeOffset? EndTime { get; }

    string ContentType { get; }

    /// <summary>
    /// This is the only property here with a setter, so the digest can be set after the upload
    /// exists.
    /// </summary>
    EvidenceDigest? Digest { get; set; }

    bool HasChunkLinksRemaining { get; }

    IReadOnlyCollection<ChunkLink> ChunkLinksRemaining { get; }

    DateTimeOffset? UploadExpiryTime { get; }

    IEnumerable<FileLocationDto> Locations { get; }

    DateTimeOffset? ImportTime { get; }

    FileAttachmentSource? ImportMethod { get; }

    string? OriginalFileName { get; }

    void UploadActive();

    void PreparingUpload();

    /// <summary>
    /// Supplies the evidence id and chunk links assigned at initialisation, with an optional expiry
    /// time.
    /// </summary>
    Task UploadInitialisedAsync(string evidenceId, IEnumerable<ChunkLink> chunkLinks, DateTimeOffset? expiryTime);

    Task EvidenceAlreadyUploadedAsync(string evidenceId);

    /// <summary>
    /// Progress is given as the total bytes sent for that chunk so far.
    /// </summary>
    void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent);

    Task ChunkCompletedAsync(ChunkLink chunk);

    Task UploadCompletedAsync();

    void VerificationStarting();

    void VerificationPending();

    Task VerificationCompletedAsync();

    Task RestartingExpiredUploadAsync();

    /// <summary>
    /// Unlike ErrorOccurred, this one returns a Task and states that a new upload is needed.
    /// </summary>
    Task ErrorOccurredNewUploadRequiredAsync();

    void ErrorOccurred();

    Task SaveAsync();
}
