/*
 * Tracks one evidence file's resumable upload: it holds the server evidence id, the chunk links
 * still to send, the bytes already confirmed and the upload expiry, and reports each stage change
 * to the evidence item's upload monitor. Each call that changes state saves a snapshot through the
 * pending-evidence repository, so an interrupted upload can be rebuilt with the second constructor
 * from its SavedPendingUpload. The chunk methods rely on UploadInitialisedAsync having set the
 * chunk list first. VerificationCompletedAsync ends the run: it marks the evidence complete and
 * deletes the saved state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.LocationService;
using Pelravel.Responder.Core.Media.Internal.Upload.Storage;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Models
{
    public class PendingUpload : IPendingUpload
    {
        private readonly IUserPendingEvidenceRepository _repository;
        private readonly IEvidenceRepository _evidenceRepository;
        private readonly IInternalEvidenceItem _evidence;

        /// <summary>
        /// Guards the mutable upload fields below so that getters, progress sums and saved
        /// snapshots always see one consistent set.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Bytes of chunks already confirmed complete; progress for the chunk in flight is added on
        /// top of this.
        /// </summary>
        private long _completedChunksBytesSent;
        /// <summary>
        /// Null until an upload session is set up, and again after a reset or once the server
        /// already holds the evidence.
        /// </summary>
        private ICollection<ChunkLink> _chunkLinksRemaining;
        private EvidenceDigest _digest;
        private DateTimeOffset? _uploadExpiryTime;
        private string _evidenceId;

        public PendingUpload(IUserPendingEvidenceRepository repository,
                                IEvidenceRepository evidenceRepository,
                                ITimeProvider timeProvider,
                                IInternalEvidenceItem evidence,
                                string contentType,
                                string fileName,
                                FileSize fileSize)
        {
            _repository = repository;
            _evidenceRepository = evidenceRepository;
            _evidence = evidence;
            ContentType = contentType;
            FileName = fileName;
            StartTime = evidence.StartTime ?? timeProvider.GetLocalNow();
            EndTime = evidence.EndTime;
            Locations = evidence.Locations.ConvertToLocationDtoList();
            ImportTime = evidence.ImportTime;
            ImportMethod = evidence.Source;
            OriginalFileName = evidence.OriginalFileName;
            UploadMonitor = evidence.UploadMonitorInternal;
            // The monitor is sized with the full file length so later progress values can be
            // measured against it.
            UploadMonitor.Initialise(fileSize);
        }


        /// <summary>
        /// Rebuilds an upload from its saved snapshot: the main constructor runs first with the
        /// saved type, name and original length, then the saved stage, progress, chunk list, expiry
        /// and id are laid over it.
        /// </summary>
        public PendingUpload(IUserPendingEvidenceRepository repository,
                                IEvidenceRepository evidenceRepository,
                                ITimeProvider timeProvider,
                                IInternalEvidenceItem evidence,
                                SavedPendingUpload saved) 
            : this(repository, evidenceRepository, timeProvider, evidence, saved.MimeType, saved.FileName, FileSize.FromBytes(saved.OrginalFileLengthInBytes))
        {
            UploadMonitor.InitialiseStage(saved.Stage);
            _completedChunksBytesSent = saved.CompletedChunksBytesSent ?? 0;
            _chunkLinksRemaining = saved.ChunkLinksRemaining;

            // Saved times replace the ones taken from the evidence, so a restored upload keeps the
            // times it was first sent with.
            StartTime = saved.StartTime;
            EndTime = saved.EndTime;

            _uploadExpiryTime = saved.UploadExpiryTime;
            _evidenceId = saved.EvidenceId;
        }

        public string Id => _evidence.Id;

        public string EvidenceId
        {
            get
            {
                lock (_lock)
                {
                    return _evidenceId;
                }
            }
        }

        public IUploadMonitorInternal UploadMonitor { get; }

        public string FileName { get; }

        public DateTimeOffset StartTime { get; }

        public DateTimeOffset? EndTime { get; }

        public DateTimeOffset? ImportTime { get; }

        public string OriginalFileName { get; }

        public FileAttachmentSource? ImportMethod { get; }

        public string ContentType { get; }

        public IEnumerable<FileLocationDto> Locations { get; }

        public EvidenceDigest Digest
        {
            get
            {
                lock (_lock)
                {
                    return _digest;
                }
            }
            set
            {
                lock (_lock)
                {
                    _digest = value;
                }
            }
        }

        public bool HasChunkLinksRemaining => ChunkLinksRemaining.ToNonNull().Any();

        public IReadOnlyCollection<ChunkLink> ChunkLinksRemaining
        {
            get
            {
                lock (_lock)
                {
                    // Returns a copy made under the lock, so callers can enumerate it while chunks
                    // are being removed; null when no chunk list is set.
                    return _chunkLinksRemaining?.ToList();
                }
            }
        }

        public DateTimeOffset? UploadExpiryTime
        {
            get
            {
                lock (_lock)
                {
                    return _uploadExpiryTime;
                }
            }
        }

        public void UploadActive()
        {
            UploadMonitor.UploadActive();
        }

        public void PreparingUpload()
        {
            UploadMonitor.PreparingUpload();
        }

        /// <summary>
        /// Starts a fresh server session: progress restarts at zero and the chunk list is copied
        /// rather than kept, and the state is saved before returning so a restart can resume from
        /// these links.
        /// </summary>
        public Task UploadInitialisedAsync(string evidenceId, IEnumerable<ChunkLink> chunkLinks, DateTimeOffset? expiryTime)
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
        /// The server already has this content, so the chunk list is dropped and the chunk stages
        /// are skipped straight to completion.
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
                // Bytes are counted only when the chunk was still in the list, so reporting the
                // same chunk twice does not count its length twice.
                if (_chunkLinksRemaining.Remove(chunk))
                {
                    _completedChunksBytesSent += chunk.Length;
                }
            }

            return SaveAsync();
        }

        /// <summary>
        /// Progress is completed-chunk bytes plus the bytes sent so far in the current chunk; for
        /// example, two finished 1,048,576-byte chunks and 500,000 bytes into the third give
        /// 2,597,152.
        /// </summary>
        public void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent)
        {
            var totalBytesSent = CalculateTotalBytesSent(totalChunkBytesSent);
            UploadMonitor.UpdateUploadedFileSize(FileSize.FromBytes(totalBytesSent));
        }

        private long CalculateTotalBytesSent(long totalChunkBytesSent)
        {
            lock (_lock)
            {
                return _completedChunksBytesSent + totalChunkBytesSent;
            }
        }

        public Task UploadCompletedAsync()
        {
            UploadMonitor.Validating();
            return SaveAsync();
        }

        public void VerificationStarting()
        {
            UploadMonitor.SetActive();
        }

        public void VerificationPending()
        {
            UploadMonitor.SetInactive();
        }

        /// <summary>
        /// Marks the monitor complete and hands the server evidence id to the evidence item before
        /// the saved state is removed.
        /// </summary>
        public async Task VerificationCompletedAsync()
        {
            UploadMonitor.Complete();
            _evidence.SetUploadComplete(EvidenceId);

            // Delay a little to allow the UI to display the final status before deleting this pending upload.
            await Task.Delay(System.TimeSpan.FromSeconds(3));

            await DeleteAsync();
        }

        /// <summary>
        /// An expired session is cleared and the upload goes back to preparing; the evidence id is
        /// kept, since the reset leaves it untouched.
        /// </summary>
        public Task RestartingExpiredUploadAsync()
        {
            ResetUploadProperties();
            UploadMonitor.PreparingUpload();
            return SaveAsync();
        }

        /// <summary>
        /// Clears the session like a restart but puts the monitor back to new, so the whole upload
        /// begins again.
        /// </summary>
        public Task ErrorOccurredNewUploadRequiredAsync()
        {
            ResetUploadProperties();
            UploadMonitor.New();
            return SaveAsync();
        }

        public void ErrorOccurred()
        {
            UploadMonitor.ErrorOccurred();
        }

        private void ResetUploadProperties()
        {
            lock (_lock)
            {
                _completedChunksBytesSent = 0L;
                _chunkLinksRemaining = null;
                _uploadExpiryTime = null;
                _digest = null;
            }
        }

        /// <summary>
        /// Stores a snapshot of the current state; each state change calls this so the repository
        /// holds the latest stage.
        /// </summary>
        public Task SaveAsync()
        {
            return _repository.PutAsync(ToSaved());
        }

        private SavedPendingUpload ToSaved()
        {
            // The whole snapshot is built under the lock so its fields match; EvidenceId takes the
            // same lock again, which works because C# locks are reentrant. The chunk list is
            // copied so later removals do not change the saved object.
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
                    OrginalFileLengthInBytes = UploadMonitor.OriginalFileSize.Bytes,
                };
            }
        }

        /// <summary>
        /// Deletes the saved upload state, then also removes the original attachment unless the
        /// evidence type is one that is kept locally.
        /// </summary>
        private async Task DeleteAsync()
        {
            await _repository.RemoveAsync(Id);

            if (!_evidence.EvidenceType.LocallyStored())
            {
                await _evidenceRepository.RemoveAsync(EvidenceRepresentation.Full, Id);
            }
        }
    }
}
