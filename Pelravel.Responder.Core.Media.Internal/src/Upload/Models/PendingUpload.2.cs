/*
 * Tracks one evidence file's resumable upload: the server evidence id, the chunk links still to
 * send, the bytes of confirmed chunks, the digest and the upload expiry. Each stage change goes to
 * the evidence item's upload monitor. Most state-changing calls save a snapshot through the
 * pending-evidence repository, and the second constructor rebuilds an interrupted upload from that
 * snapshot. The chunk methods need a chunk list set by UploadInitialisedAsync or restored from a
 * snapshot. VerificationCompletedAsync ends the run by marking the evidence complete and deleting
 * the saved state.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.LocationService;
using Pelravel.Responder.Core.Media.Internal.Upload.Storage;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.File;



namespace Pelravel.Responder.Core.Media.Internal.Upload.Models;

public class PendingUpload : IPendingUpload
{
    /// <summary>
    /// Guards the mutable fields below so that getters, progress sums and snapshots each see one
    /// consistent set.
    /// </summary>
    private readonly object _lock = new();
    private readonly IUserPendingEvidenceRepository _repository;
    private readonly IEvidenceRepository _evidenceRepository;
    private readonly IInternalEvidenceItem _evidence;

    /// <summary>
    /// Bytes of chunks confirmed complete; CalculateTotalBytesSent adds the progress within the
    /// chunk in flight on top of this.
    /// </summary>
    private long _completedChunksBytesSent = 0;
    /// <summary>
    /// Null before a session is set up, after a reset, and once the server reports that it already
    /// holds the evidence.
    /// </summary>
    private ICollection<ChunkLink>? _chunkLinksRemaining;
    private EvidenceDigest? _digest;
    private DateTimeOffset? _uploadExpiryTime;
    private string? _evidenceId;


    public PendingUpload(
        IUserPendingEvidenceRepository repository,
        IEvidenceRepository evidenceRepository,
        ITimeProvider timeProvider,
        IInternalEvidenceItem evidence,
        string? contentType,
        string fileName,
        FileSize fileSize)
    {
        _repository = repository;
        _evidenceRepository = evidenceRepository;
        _evidence = evidence;

        ContentType = contentType;
        FileName = fileName;
        // When the evidence has no start time, the current local time is used instead.
        StartTime = evidence.StartTime ?? timeProvider.GetLocalNow();
        EndTime = evidence.EndTime;
        Locations = evidence.Locations.ConvertToLocationDtoList();
        ImportTime = evidence.ImportTime;
        ImportMethod = evidence.Source;
        OriginalFileName = evidence.OriginalFileName;

        UploadMonitor = evidence.UploadMonitorInternal;
        // The monitor is sized with the full file length so that later progress can be measured
        // against it.
        UploadMonitor.Initialise(fileSize);
    }

    public PendingUpload(
        IUserPendingEvidenceRepository repository,
        IEvidenceRepository evidenceRepository,
        ITimeProvider timeProvider,
        IInternalEvidenceItem evidence,
        SavedPendingUpload saved)
        : this(
              repository, evidenceRepository, timeProvider, evidence,
              saved.MimeType, saved.FileName, FileSize.FromBytes(saved.OrginalFileLengthInBytes))
    {
        // The chained constructor has already run with the saved type, name and original length.
        // The saved stage, progress, chunk list, times, expiry and id are then laid over it, so
        // the saved start and end times replace the evidence's.
        UploadMonitor.InitialiseStage(saved.Stage);
        _completedChunksBytesSent = saved.CompletedChunksBytesSent ?? 0;
        _chunkLinksRemaining = saved.ChunkLinksRemaining;
        StartTime = saved.StartTime;
        EndTime = saved.EndTime;
        _uploadExpiryTime = saved.UploadExpiryTime;
        _evidenceId = saved.EvidenceId;
    }

    public string Id => _evidence.Id;

    public string? EvidenceId  
    { 
        get
        {
            lock (_lock) return _evidenceId;
        }
    }

    public IUploadMonitorInternal UploadMonitor { get; }

    public string FileName { get; }

    public DateTimeOffset StartTime { get; }

    public DateTimeOffset? EndTime { get; }

    public DateTimeOffset? ImportTime { get; }

    public string? OriginalFileName { get; }

    public FileAttachmentSource? ImportMethod { get; }
        
    public string? ContentType { get; }

    public IEnumerable<FileLocationDto>? Locations { get; }

    public EvidenceDigest? Digest 
    { 
        get
        {
            lock (_lock) return _digest;
        }
        set
        {
            lock (_lock) _digest = value;
        }
    }

    public bool HasChunkLinksRemaining => ChunkLinksRemaining
        .ToNonNull()
        .Any();

    public IReadOnlyCollection<ChunkLink>? ChunkLinksRemaining 
    {
        get
        {
            // Returns a copy made under the lock, so callers can enumerate it while chunks are
            // being removed; null when no list is set.
            lock (_lock) return _chunkLinksRemaining?.ToList();
        }
    }

    public DateTimeOffset? UploadExpiryTime 
    {
        get
        {
            lock (_lock) return _uploadExpiryTime;
        }
    }

    public void UploadActive() => UploadMonitor.UploadActive();
    
    public void PreparingUpload() => UploadMonitor.PreparingUpload();

    /// <summary>
    /// Starts a fresh server session: progress goes back to zero and the links are copied into a
    /// new list. The state is saved before the returned task completes, so a restart can resume
    /// from these links.
    /// </summary>
    public Task UploadInitialisedAsync(
        string evidenceId,
        IEnumerable<ChunkLink> chunkLinks,
        DateTimeOffset expiryTime)
    {
        lock (_lock)
        {
            _evidenceId = evidenceId;
            _completedChunksBytesSent = 0;
            _chunkLinksRemaining = chunkLinks.ToList();
            _uploadExpiryTime = expiryTime;
        }

        UploadMonitor.Uploading();

        return SaveAsync();
    }

    /// <summary>
    /// The server already holds this content, so the chunk list is dropped and the run goes
    /// straight to completion without an intermediate save.
    /// </summary>
    public Task EvidenceAlreadyUploadedAsync(string evidenceId)
    {
        lock (_lock)
        {
            _evidenceId = evidenceId;
            _chunkLinksRemaining = null;
        }

        return VerificationCompletedAsync();
    }

    public Task ChunkCompletedAsync(ChunkLink chunk)
    {
        lock (_lock)
        {
            // Requires a chunk list. Bytes are counted only when the chunk was still in the list,
            // so reporting the same chunk twice adds its length once.
            if (_chunkLinksRemaining!.Remove(chunk))
            {
                _completedChunksBytesSent += chunk.Length;
            }
        }

        return SaveAsync();
    }

    public void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent)
    {
        // For example, two finished 1,048,576-byte chunks plus 500,000 bytes into the third give
        // 2,597,152 bytes reported to the monitor.
        var totalUploadedBytes = CalculateTotalBytesSent(totalChunkBytesSent);
        var fileSize = FileSize.FromBytes(totalUploadedBytes);
        UploadMonitor.UpdateUploadedFileSize(fileSize);
    }

    private long CalculateTotalBytesSent(long totalChunkBytesSent)
    {
        lock (_lock)
        {
            return (_completedChunksBytesSent + totalChunkBytesSent);
        }
    }

    public Task UploadCompletedAsync()
    {
        UploadMonitor.Validating();
        return SaveAsync();
    }

    public void VerificationStarting() => UploadMonitor.SetActive();

    public void VerificationPending() => UploadMonitor.SetInactive();

    public async Task VerificationCompletedAsync()
    {
        UploadMonitor.Complete();
        _evidence.SetUploadComplete(EvidenceId);
        // The saved state is kept for three seconds after completion is reported, then deleted.
        await Task.Delay(TimeSpan.FromSeconds(3));
        await DeleteAsync();
    }

    /// <summary>
    /// Clears the session and goes back to preparing; the evidence id is kept because the reset
    /// leaves it untouched.
    /// </summary>
    public Task RestartingExpiredUploadAsync()
    {
        ResetUploadProperties();
        UploadMonitor.PreparingUpload();

        return SaveAsync();
    }

    public Task ErrorOccurredNewUploadRequiredAsync()
    {
        ResetUploadProperties();
        // Same reset as an expired restart, but the monitor goes back to new so the whole upload
        // begins again.
        UploadMonitor.New();

        return SaveAsync();
    }

    public void ErrorOccurred() => UploadMonitor.ErrorOccurred();

    private void ResetUploadProperties()
    {
        lock (_lock)
        {
            _completedChunksBytesSent = 0;
            _chunkLinksRemaining = null;
            _uploadExpiryTime = null;
            _digest = null;
        }
    }

    public Task SaveAsync() => _repository.PutAsync(ToSaved());

    private SavedPendingUpload ToSaved()
    {
        // The snapshot is built under the lock so its fields match. EvidenceId and
        // UploadExpiryTime take the same lock again, which works because C# locks are reentrant.
        // The chunk list is copied so that later removals do not change the saved object.
        lock (_lock)
        {
            return new SavedPendingUpload
            {
                Id = Id,
                EvidenceId = EvidenceId,
                StartTime = StartTime,
                EndTime = EndTime,
                Stage = UploadMonitor.Stage,
                CompletedChunksBytesSent = _completedChunksBytesSent,
                ChunkLinksRemaining = _chunkLinksRemaining?.ToList(),
                MimeType = ContentType,
                FileName = FileName,
                UploadExpiryTime = UploadExpiryTime,
                Locations = Locations,
                ImportMethod = ImportMethod,
                ImportTime = ImportTime,
                OriginalFileName = OriginalFileName,
                OrginalFileLengthInBytes = UploadMonitor.OriginalFileSize.Bytes
            };
        }
    }

    private async Task DeleteAsync()
    {
        await _repository.RemoveAsync(Id);

        // The saved upload record is always removed first; the original representation is then
        // removed only for evidence types that are not stored locally.
        if (!_evidence.EvidenceType.LocallyStored())
        {
            await _evidenceRepository.RemoveAsync(EvidenceRepresentation.Original, Id);
        }
    }
}
