/*
 * Makes the gateway calls for one pending upload: initiate it, stream its chunks, complete it, and
 * poll its validation status. Initiation stores the evidence id, chunk links and expiry on the
 * pending upload. Later steps read those back, and chunk progress is reported to the pending
 * upload through the nested adapter. Gateway errors are wrapped in EvidenceUploadException, with a
 * restart flag that depends on the step and the status code.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Comms.Extensions;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Util;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Uploader;

public class EvidenceUploader : IEvidenceUploader
{
    private readonly ILogger<EvidenceUploader> _logger;
    private readonly IFactory<IEvidenceClient> _evidenceClientFactory;
    private readonly IFactory<IEvidenceStreamClient> _evidenceStreamClientFactory;
    private readonly IEvidenceRepository _evidenceRepository;

    public EvidenceUploader(
        ILogger<EvidenceUploader> logger,
        IFactory<IEvidenceClient> evidenceClientFactory,
        IEvidenceRepository evidenceRepository,
        IFactory<IEvidenceStreamClient> evidenceStreamClientFactory)
    {
        _logger = logger;
        _evidenceClientFactory = evidenceClientFactory;
        _evidenceRepository = evidenceRepository;
        _evidenceStreamClientFactory = evidenceStreamClientFactory;
    }

    /// <summary>
    /// Create is called on every access, so no client is kept between calls.
    /// </summary>
    private IEvidenceClient EvidenceClient => _evidenceClientFactory.Create();
    private IEvidenceStreamClient StreamClient => _evidenceStreamClientFactory.Create();

    public async Task InitiateUploadAsync(IPendingUpload pendingUpload, CancellationToken token)
    {
        try
        {
            pendingUpload.PreparingUpload();

            var evidenceDigest = pendingUpload.Digest;

            var fileData = new FileDataDto
            {
                Name = pendingUpload.FileName,
                MimeType = pendingUpload.ContentType,
                StartTime = pendingUpload.StartTime,
                EndTime = pendingUpload.EndTime,
                Size = evidenceDigest.Length,
                AttachmentId = pendingUpload.Id,
                Locations = pendingUpload.Locations?.ToList(),
                ImportMetadata = new ImportMetadataDto()
                {
                    Method = pendingUpload.ImportMethod.ConvertToEvidenceDto(),
                    Date = pendingUpload.ImportTime,
                    OriginalFileName = pendingUpload.OriginalFileName
                }
            };

            var initialResponse = await EvidenceClient.InitiateFileUploadAsync(fileData, token);

            // The evidence id and chunk links stored here are what CompleteUploadAsync and
            // UploadChunksAsync read later, through EvidenceId and ChunkLinksRemaining.
            await pendingUpload.UploadInitialisedAsync(
                initialResponse.EvidenceId,
                initialResponse.Chunks.ToChunkLinks(),
                initialResponse.ExpiryTime);
        }
        catch (ApiException<AttachmentConflictResponse>)
        {
            // A conflict is rethrown unwrapped so callers can tell it apart from other errors.
            // This catch must stay above the ApiException catch, which would otherwise wrap it.
            throw;
        }
        catch (ApiException e)
        {
            // Other gateway errors are wrapped with no restart flag. Exceptions that are not
            // ApiException pass through unchanged.
            throw new EvidenceUploadException("Received error initiating evidence upload", e);
        }
    }

    public async Task UploadChunksAsync(IPendingUpload pendingUpload, CancellationToken cancellationToken)
    {
        var monitor = new PendingUploadEvidenceStreamUploadMonitor(pendingUpload);

        // The remaining links are copied once before streaming starts, so chunk completions during
        // the upload do not change the set being sent.
        var chunkLinks = pendingUpload.ChunkLinksRemaining.ToList();
        try
        {
            // The repository opens the full representation and passes its stream to the callback,
            // which hands it to the stream client.
            await _evidenceRepository.GetAsync(
                EvidenceRepresentation.Full,
                pendingUpload.Id,
                stream => StreamClient.UploadAsync(
                    stream,
                    chunkLinks,
                    monitor,
                    cancellationToken));
        }
        catch (ApiException e)
        {
            // Any gateway error while sending chunks sets the restart flag.
            throw new EvidenceUploadException(
                "Received error uploading evidence chunk", e, requireUploadRestart: true);
        }
    }

    public async Task CompleteUploadAsync(IPendingUpload pendingUpload, CancellationToken token)
    {
        try
        {
            var completionRequest = new FileCompleteDto
            {
                Name = pendingUpload.FileName,
                Sha256 = pendingUpload.Digest.Sha256Hash
            };

            await EvidenceClient.CompleteFileUploadAsync(pendingUpload.EvidenceId, completionRequest, token);
            // The pending upload is marked complete only after the gateway has accepted the
            // completion request.
            await pendingUpload.UploadCompletedAsync();
        }
        catch (ApiException e) when (IsRetryableError(e))
        {
            throw new EvidenceUploadException("Received retryable error completing evidence upload", e);
        }
        catch (ApiException e)
        {
            throw new EvidenceUploadException(
                "Received non-retryable error completing evidence upload", e, requireUploadRestart: true);
        }
    }

    public async Task<EvidenceValidationStatus> GetValidationStatusAsync(IPendingUpload pendingUpload, CancellationToken token)
    {
        try
        {
            var response = await EvidenceClient.GetChainOfCustodyStatusAsync(pendingUpload.EvidenceId, token);
            // Error and Not_balanced both map to Failure. An unrecognised status throws
            // ArgumentOutOfRangeException, which this method does not catch.
            return response.Status switch
            {
                ChainOfCustodyStatusStatus.Success => EvidenceValidationStatus.Success,
                ChainOfCustodyStatusStatus.Error => EvidenceValidationStatus.Failure,
                ChainOfCustodyStatusStatus.Not_balanced => EvidenceValidationStatus.Failure,
                ChainOfCustodyStatusStatus.Pending => EvidenceValidationStatus.Pending,
                _ => throw new ArgumentOutOfRangeException(nameof(response.Status), response.Status,
                    "Unexpected chain of custody status")
            };
        }
        catch (ApiException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            // A 404 from the gateway counts as a failed validation. Any other gateway error
            // propagates unwrapped.
            return EvidenceValidationStatus.Failure;
        }
    }

    /// <summary>
    /// The only statuses treated as retryable are 401, 408 and 429; every other status code returns
    /// false.
    /// </summary>
    internal static bool IsRetryableError(ApiException ex)
    {
        return ex.StatusCode switch
        {
            System.Net.HttpStatusCode.Unauthorized => true,
            System.Net.HttpStatusCode.RequestTimeout => true,
            System.Net.HttpStatusCode.TooManyRequests => true,
            _ => false
        };
    }

    /// <summary>
    /// Adapts the stream client's progress callbacks by forwarding each one to the pending upload.
    /// </summary>
    private class PendingUploadEvidenceStreamUploadMonitor : IEvidenceStreamUploadMonitor
    {
        private readonly IPendingUpload _pendingUpload;

        public PendingUploadEvidenceStreamUploadMonitor(IPendingUpload pendingUpload)
        {
            _pendingUpload = pendingUpload;
        }

        public void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent)
        {
            _pendingUpload.ChunkBytesSent(chunkLink, totalChunkBytesSent);
        }

        public Task ChunkUploadCompleteAsync(ChunkLink chunkLink, CancellationToken token)
        {
            return _pendingUpload.ChunkCompletedAsync(chunkLink);
        }
    }
}
