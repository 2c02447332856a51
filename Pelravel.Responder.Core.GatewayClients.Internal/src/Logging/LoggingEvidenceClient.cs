/*
 * Wraps the evidence service client so that most calls are logged. Each wrapped method opens a
 * server scope from the base class, writes a start entry, awaits the inner client, and then writes
 * either a success entry or a failure entry with the exception. Every overload without a token
 * calls the token overload with CancellationToken.None, so each operation's logic exists once.
 * Failures are rethrown after logging, so callers get the same exception the inner client raised.
 * The raw post and cancel calls go straight to the inner client, with no scope and no entries.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingEvidenceClient : LoggingClientBase, IEvidenceClient
{
    /// <summary>
    /// The inner client performs every request. This wrapper only adds scopes and entries around it
    /// and returns each result unchanged.
    /// </summary>
    private readonly IEvidenceClient _child;

    /// <summary>
    /// Takes the concrete generated client but stores it as the interface. It gives the base class
    /// the evidence service name along with the logger.
    /// </summary>
    public LoggingEvidenceClient(ILogger<LoggingEvidenceClient> logger, EvidenceClient child)
        : base(LoggingServiceName.Evidence, logger)
    {
        _child = child;
    }

    /// <summary>
    /// Like the other overloads without a token, it passes CancellationToken.None, so callers using
    /// this form cannot cancel the request.
    /// </summary>
    public Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, DateTimeOffset timestamp, byte[] body)
    {
        return EvidencePostAsync(attachment_ID, content_Type, content_Length, filename, timestamp, body,
            CancellationToken.None);
    }

    public Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, DateTimeOffset timestamp, byte[] body,
        CancellationToken cancellationToken)
    {
        // Passes straight through: no scope is opened and nothing is logged for the upload body. A
        // failure here reaches the caller without any entry from this wrapper.
        return _child.EvidencePostAsync(attachment_ID, content_Type, content_Length, filename, timestamp, body, cancellationToken);
    }

    public Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto fileDataDto)
    {
        return InitiateFileUploadAsync(fileDataDto, CancellationToken.None);
    }

    public async Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto fileDataDto, CancellationToken cancellationToken)
    {
        // The using block keeps the scope open across the await and all three log calls, so start,
        // success and failure entries all fall inside it. The scope is disposed even when the
        // catch rethrows.
        using (BeginServerScope(s => s.SendItemOperation(ItemType.EvidenceInitiateUpload)))
        {
            _logger.LogStartOperation("Start initiate file upload request for attachmentId={attachmentId}", fileDataDto.AttachmentId);

            try
            {
                // The call is awaited inside the try, so both a synchronous throw and a faulted
                // task from the inner client reach the catch and get a failure entry.
                var result = await _child.InitiateFileUploadAsync(fileDataDto, cancellationToken);
                // Chunks?.Count stops a null chunk list from throwing after the upload has already
                // started. Three chunks log chunkCount=3, and a null list logs a null count.
                _logger.LogEndOperationSuccess("Successfully initiated file upload request, evidenceId={evidenceId} chunkCount={chunkCount}", result.EvidenceId, result.Chunks?.Count);
                return result;
            }
            catch (Exception e)
            {
                // Logs the attachment id from the request because no result exists on failure, so
                // no evidence id can be read.
                _logger.LogEndOperationFailure(e, "Error initiating file upload request for attachmentId={attachmentId}", fileDataDto.AttachmentId);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // handle errors exactly as they would without the wrapper.
                throw;
            }
        }
    }

    public Task CompleteFileUploadAsync(string id, FileCompleteDto fileCompleteDto)
    {
        return CompleteFileUploadAsync(id, fileCompleteDto, CancellationToken.None);
    }

    public async Task CompleteFileUploadAsync(string id, FileCompleteDto fileCompleteDto, CancellationToken cancellationToken)
    {
        // Uses a different item type from the initiate step, so the start and the completion of
        // one upload can be told apart by scope.
        using (BeginServerScope(s => s.SendItemOperation(ItemType.EvidenceCompleteUpload)))
        {
            _logger.LogStartOperation("Start complete file upload request for evidenceId={evidenceId}", id);

            try
            {
                await _child.CompleteFileUploadAsync(id, fileCompleteDto, cancellationToken);
                // There is no result to read, so the success entry reuses the id that was passed
                // in.
                _logger.LogEndOperationSuccess("Successfully completed file upload request, evidenceId={evidenceId}", id);
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error completing file upload request for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task CancelFileUploadAsync(string id)
    {
        return CancelFileUploadAsync(id, CancellationToken.None);
    }

    public Task CancelFileUploadAsync(string id, CancellationToken cancellationToken)
    {
        // Cancel passes straight through, like the raw post, with no scope or entries.
        return _child.CancelFileUploadAsync(id, cancellationToken);
    }

    public Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency)
    {
        return FetchFileMetadataAsync(id, agency, CancellationToken.None);
    }

    public async Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency, CancellationToken cancellationToken)
    {
        // Read calls open a get scope that includes the evidence id. The send calls above give
        // their scope only an item type.
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceMetadata, id)))
        {
            _logger.LogStartOperation("Starting evidence metadata retrieval for evidenceId={evidenceId}", id);

            try
            {
                var result = await _child.FetchFileMetadataAsync(id, agency, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully retrieved evidence metadata, evidenceId={evidenceId}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error retrieving evidence metadata for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency)
    {
        return FetchFileContentLinkAsync(id, agency, CancellationToken.None);
    }

    public async Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceContentLink, id)))
        {
            _logger.LogStartOperation("Starting evidence content link retrieval for evidenceId={evidenceId}", id);

            try
            {
                var result = await _child.FetchFileContentLinkAsync(id, agency, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully retrieved evidence content link, evidenceId={evidenceId}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error retrieving evidence content link for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension)
    {
        return FetchFileThumbnailAsync(id, agency, maxDimension, CancellationToken.None);
    }

    public async Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceThumbnail, id)))
        {
            _logger.LogStartOperation("Starting evidence thumbnail retrieval for evidenceId={evidenceId}", id);

            try
            {
                // maxDimension is passed on unchanged; the signature lets it be null.
                var result = await _child.FetchFileThumbnailAsync(id, agency, maxDimension, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully retrieved evidence thumbnail response, evidenceId={evidenceId}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error retrieving evidence thumbnail response for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency)
    {
        return GetChainOfCustodyStatusAsync(id, agency, CancellationToken.None);
    }

    public async Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency, CancellationToken cancellationToken)
    {
        // The messages here say verification status, while the scope uses the chain-of-custody
        // item type. Search the logs by either one to find this call.
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceVerificationStatus, id)))
        {
            _logger.LogStartOperation("Starting evidence verification status retrieval for evidenceId={evidenceId}", id);

            try
            {
                var result = await _child.GetChainOfCustodyStatusAsync(id, agency, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully retrieved evidence verification status, evidenceId={evidenceId}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error retrieving evidence verification status for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body)
    {
        return SetEvidenceFileDescriptionAsync(id, body, CancellationToken.None);
    }

    public async Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body, CancellationToken cancellationToken)
    {
        // This update opens a get scope with the same item type and id as the description read
        // below. In the logs, the two differ only in their messages.
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceDescription, id)))
        {
            _logger.LogStartOperation("Starting evidence description update for evidenceId={evidenceId}", id);

            try
            {
                await _child.SetEvidenceFileDescriptionAsync(id, body, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully updated evidence description, evidenceId={evidenceId}", id);
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error updating evidence description for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id)
    {
        return GetEvidenceFileDescriptionAsync(id, CancellationToken.None);
    }

    public async Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id, CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceDescription, id)))
        {
            _logger.LogStartOperation("Starting evidence description retrieval for evidenceId={evidenceId}", id);

            try
            {
                var result = await _child.GetEvidenceFileDescriptionAsync(id, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully retrieved evidence description, evidenceId={evidenceId}", id);
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error retrieving evidence description for evidenceId={evidenceId}", id);
                throw;
            }
        }
    }

    public Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency)
    {
        // Calls the token overload of this partial class with CancellationToken.None.
        return FetchCachedMetadataAsync(id, agency, CancellationToken.None);
    }
}
