using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.EventId;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using static Pelravel.Responder.Infrastructure.Logging.Logger.ILoggerExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public class LoggingEvidenceClient : LoggingClientBase, IEvidenceClient
    {
        private readonly IEvidenceClient _child;

        public LoggingEvidenceClient(ILogger<LoggingEvidenceClient> logger, EvidenceClient child) : base(LoggingServiceName.EvidenceGateway, logger)
        {
            _child = child;
        }

        public Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, DateTimeOffset timestamp, byte[] body)
            => EvidencePostAsync(attachment_ID, content_Type, content_Length, filename, timestamp, body, CancellationToken.None);

        public Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, DateTimeOffset timestamp, byte[] body, CancellationToken cancellationToken)
        {
            return _child.EvidencePostAsync(attachment_ID, content_Type, content_Length, filename, timestamp, body, cancellationToken);
        }

        public Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto fileDataDto)
                    => InitiateFileUploadAsync(fileDataDto, CancellationToken.None);

        public async Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto fileDataDto, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.EvidenceFile));

            _logger.LogStartOperation("Start initiate file upload request for attachmentId={attachmentId}", fileDataDto.AttachmentId);

            try
            {
                var response = await _child.InitiateFileUploadAsync(fileDataDto, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully initiated file upload request, evidenceId={evidenceId} chunkCount={chunkCount}", response.EvidenceId, response.Chunks?.Count);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error initiating file upload request for attachmentId={attachmentId}", fileDataDto.AttachmentId);
                throw;
            }
        }

        public Task CompleteFileUploadAsync(string id, FileCompleteDto fileCompleteDto)
            => CompleteFileUploadAsync(id, fileCompleteDto, CancellationToken.None);

        public async Task CompleteFileUploadAsync(string id, FileCompleteDto fileCompleteDto, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.SendItemOperation(ItemType.EvidenceFileComplete));

            _logger.LogStartOperation("Start complete file upload request for evidenceId={evidenceId}", id);

            try
            {
                await _child.CompleteFileUploadAsync(id, fileCompleteDto, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully completed file upload request, evidenceId={evidenceId}", id);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error completing file upload request for evidenceId={evidenceId}", id);
                throw;
            }
        }

        public Task CancelFileUploadAsync(string id)
            => CancelFileUploadAsync(id, CancellationToken.None);

        public Task CancelFileUploadAsync(string id, CancellationToken cancellationToken)
        {
            return _child.CancelFileUploadAsync(id, cancellationToken);
        }

        public Task<EvidenceFileDto> FetchFileMetadataAsync(string id)
            => FetchFileMetadataAsync(id, CancellationToken.None);

        public async Task<EvidenceFileDto> FetchFileMetadataAsync(string id, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceFileMetadata, id));

            _logger.LogStartOperation("Starting evidence metadata retrieval for evidenceId={evidenceId}", id);

            try
            {
                var response = await _child.FetchFileMetadataAsync(id, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully retrieved evidence metadata, evidenceId={evidenceId}", id);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error retrieving evidence metadata for evidenceId={evidenceId}", id); ;
                throw;
            }
        }

        public Task<ContentLinkDto> FetchFileContentLinkAsync(string id)
            => FetchFileContentLinkAsync(id, CancellationToken.None);

        public async Task<ContentLinkDto> FetchFileContentLinkAsync(string id, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceFileContentLink, id));

            _logger.LogStartOperation("Starting evidence content link retrieval for evidenceId={evidenceId}", id);

            try
            {
                var response = await _child.FetchFileContentLinkAsync(id, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully retrieved evidence content link, evidenceId={evidenceId}", id);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error retrieving evidence content link for evidenceId={evidenceId}", id); ;
                throw;
            }
        }

        public Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension)
            => FetchFileThumbnailAsync(id, maxDimension, CancellationToken.None);

        public async Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceFileThumbnail, id));

            _logger.LogStartOperation("Starting evidence thumbnail retrieval for evidenceId={evidenceId}", id);

            try
            {
                var response = await _child.FetchFileThumbnailAsync(id, maxDimension, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully retrieved evidence thumbnail response, evidenceId={evidenceId}", id);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error retrieving evidence thumbnail response for evidenceId={evidenceId}", id); ;
                throw;
            }
        }

        public Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id)
            => GetChainOfCustodyStatusAsync(id, CancellationToken.None);

        public async Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceFileChainOfCustodyStatus, id));

            _logger.LogStartOperation("Starting evidence verification status retrieval for evidenceId={evidenceId}", id);

            try
            {
                var response = await _child.GetChainOfCustodyStatusAsync(id, cancellationToken);

                _logger.LogEndOperationSuccess("Successfully retrieved evidence verification status, evidenceId={evidenceId}", id);

                return response;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error retrieving evidence verification status for evidenceId={evidenceId}", id); ;
                throw;
            }
        }
    }
}
