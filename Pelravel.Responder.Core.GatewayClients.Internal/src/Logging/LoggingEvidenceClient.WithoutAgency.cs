/*
 * Logs the four evidence reads that take no agency argument: metadata, content link, thumbnail and
 * chain-of-custody status. Each overload without a token calls its token overload with
 * CancellationToken.None. Each token overload opens a get scope with the item type and id, writes
 * a start entry and awaits the inner client. It then writes a success entry, or writes a failure
 * entry and rethrows. The scopes and messages match those of the agency forms in the other part of
 * the class, so log entries alone do not show whether an agency was given.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using static Pelravel.Responder.Infrastructure.Comms.Logging.ILogScopeExtensions;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using static Pelravel.Responder.Infrastructure.Logging.Logger.ILoggerExtensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public partial class LoggingEvidenceClient : LoggingClientBase, IEvidenceClient
    {

        public Task<EvidenceFileDto> FetchFileMetadataAsync(string id)
            => FetchFileMetadataAsync(id, CancellationToken.None);

        public async Task<EvidenceFileDto> FetchFileMetadataAsync(string id, CancellationToken cancellationToken)
        {
            // A using declaration keeps the scope alive to the end of the method, over both the
            // try and the catch, and disposes it after a rethrow as well.
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceMetadata, id));

            _logger.LogStartOperation("Starting evidence metadata retrieval for evidenceId={evidenceId}", id);

            try
            {
                // A cancelled token surfaces as an exception from this await, so a cancellation is
                // logged as a failure entry before it is rethrown.
                var response = await _child.FetchFileMetadataAsync(id, cancellationToken);

                // The success entry uses the id passed in, not anything read from the response, so
                // it is written even if the response carries no data.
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
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceContentLink, id));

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

        /// <summary>
        /// maxDimension may be null and is handed to the inner client unchanged; it is not written
        /// to any entry.
        /// </summary>
        public async Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken)
        {
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceThumbnail, id));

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
            // The scope item type and the messages both say verification status, while the method
            // and result type say chain of custody, so search the logs by verification status to
            // find this call.
            using var _ = BeginServerScope(s => s.GetItemOperation(ItemType.EvidenceVerificationStatus, id));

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
