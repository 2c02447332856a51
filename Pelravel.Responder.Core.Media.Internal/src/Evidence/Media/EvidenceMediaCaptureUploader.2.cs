/*
 * Captures media for an evidence item into the repository as its Full representation and then
 * queues it for upload. StartCaptureAndQueueForUpload hands the async path to the session service
 * to run in the background, while CaptureAndQueueForUploadAsync can be awaited directly. Capture
 * and queueing each run in their own log scope, log their own failure and rethrow. The outer
 * method therefore sees an error from either step and reports it to the capture.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media
{
    public class EvidenceMediaCaptureUploader : IEvidenceMediaCaptureUploader
    {
        private readonly IUserSessionService _sessionService;
        private readonly IEvidenceRepository _evidenceRepository;
        private readonly IEvidenceUploadService _uploadService;
        private readonly ILogger<IEvidenceMediaCaptureUploader> _logger;

        public EvidenceMediaCaptureUploader(
            IUserSessionService sessionService,
            IEvidenceRepository evidenceRepository,
            IEvidenceUploadService uploadService,
            ILogger<IEvidenceMediaCaptureUploader> logger)
        {
            _sessionService = sessionService;
            _evidenceRepository = evidenceRepository;
            _logger = logger;
            _uploadService = uploadService;
        }

        public void StartCaptureAndQueueForUpload(
            IEvidenceMediaRecording capture,
            IInternalEvidenceItem evidenceItem,
            string uploadFileName)
        {
            // Exceptions are caught inside CaptureAndQueueForUploadAsync, so the capture's error
            // notification is how a failure shows up.
            _sessionService.FireAndForgetInSession(_ => CaptureAndQueueForUploadAsync(capture, evidenceItem, uploadFileName), true);
        }

        public async Task CaptureAndQueueForUploadAsync(
            IEvidenceMediaRecording capture,
            IInternalEvidenceItem evidenceItem,
            string uploadFileName)
        {
            // A null capture or item returns silently, with no log and no error notification.
            if (capture == null || evidenceItem == null)
            {
                return;
            }

            try
            {
                // Queueing runs only after capture completes, so a failed capture never queues an
                // upload. A queueing failure also reaches the catch and calls NotifyCaptureError,
                // even though the capture succeeded and Full was already marked available.
                await CaptureAsync(capture, evidenceItem);
                await QueueForUploadAsync(evidenceItem, uploadFileName);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error capturing and uploading media");
                capture.NotifyCaptureError();
            }
        }

        private async Task CaptureAsync(
            IEvidenceMediaRecording capture,
            IInternalEvidenceItem evidenceItem)
        {
            using var _ = _logger.NewScope(s => s.Capturing(evidenceItem));
            try
            {
                _logger.LogStartOperation("Capturing");
                // The recording's CaptureAsync is passed as a method group for the repository to
                // invoke. Full is marked available only after PutAsync completes without throwing.
                await _evidenceRepository.PutAsync(EvidenceRepresentation.Full, evidenceItem.Id, capture.CaptureAsync);
                evidenceItem.NotifyRepresentationAvailable(EvidenceRepresentation.Full);
                _logger.LogEndOperationSuccess("Capture succeeded");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Capture failed");
                throw;
            }
        }

        private async Task QueueForUploadAsync(IInternalEvidenceItem evidenceItem, string uploadFileName)
        {
            using var _ = _logger.NewScope(s => s.QueueForUpload(evidenceItem));
            try
            {
                _logger.LogStartOperation("Queueing for upload");
                // The item's ContentType is passed along with the caller-supplied file name.
                await _uploadService.QueueForUploadAsync(evidenceItem, evidenceItem.ContentType, uploadFileName);
                _logger.LogEndOperationSuccess("Queue for upload succeeded");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Queue for upload failed");
                throw;
            }
        }
    }
}
