/*
 * Registers evidence for upload and hands each upload to two task runners, one for submitting and
 * one for validating. QueueForUploadAsync builds a new pending upload from an evidence item and
 * saves it. LoadAsync rebuilds pending uploads from the saved records and does not save them
 * again. Both paths end in SetupPendingUpload, which queues one task on each runner and then marks
 * the item as uploading. Unload clears both runners.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Context;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;
using Pelravel.Responder.Core.Media.Internal.Upload.Storage;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Upload;

public class EvidenceUploadService : IEvidenceUploadService, ISessionAware
{
    private readonly ILogger<EvidenceUploadService> _logger;
    private readonly IInternalEvidenceService _evidenceService;
    private readonly IUserPendingEvidenceRepository _pendingEvidenceRepository;
    private readonly IEvidenceRepository _evidenceRepository;

    private readonly IParameterizedFactory<SubmitEvidencePendingTask, IPendingUpload> _submitPendingTaskFactory;
    private readonly IParameterizedFactory<ValidateUploadEvidencePendingTask, IPendingUpload> _validatePendingTaskFactory;
    private readonly ITimeProvider _timeProvider;

    private readonly IPendingTaskRunner _uploadTaskRunner;
    private readonly IPendingTaskRunner _validateTaskRunner;

    public EvidenceUploadService(
        ILogger<EvidenceUploadService> logger,
        IInternalEvidenceService evidenceService,
        IUserPendingEvidenceRepository pendingEvidenceRepository,
        IEvidenceRepository evidenceRepository,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory,
        IParameterizedFactory<SubmitEvidencePendingTask, IPendingUpload> submitPendingTaskFactory,
        IParameterizedFactory<ValidateUploadEvidencePendingTask, IPendingUpload> validatePendingTaskFactory,
        IOptions<EvidenceSettings> evidenceSettings,
        ITimeProvider timeProvider)
    {
        _logger = logger;
        _evidenceService = evidenceService;
        _pendingEvidenceRepository = pendingEvidenceRepository;
        _evidenceRepository = evidenceRepository;
        // Each runner is built from its own settings entry, so upload tasks and validation tasks
        // are queued separately.
        _uploadTaskRunner = pendingTaskRunnerFactory.Create(evidenceSettings.Value.UploadEvidenceRunner);
        _validateTaskRunner = pendingTaskRunnerFactory.Create(evidenceSettings.Value.ValidateEvidenceUploadRunner);
        _submitPendingTaskFactory = submitPendingTaskFactory;
        _validatePendingTaskFactory = validatePendingTaskFactory;
        _timeProvider = timeProvider;
    }

    public async Task QueueForUploadAsync(IInternalEvidenceItem evidenceItem, string mimeType, string fileName)
    {
        // The stored size of the full representation becomes the pending upload's original file
        // size.
        var originalFileSize = await _evidenceRepository.GetFileSizeAsync(EvidenceRepresentation.Full, evidenceItem.Id);
        IPendingUpload pendingSubmission = new PendingUpload(
            _pendingEvidenceRepository,
            _evidenceRepository,
            _timeProvider,
            evidenceItem,
            mimeType,
            fileName,
            originalFileSize);

        // Log entries written inside this block carry the pending upload's scope.
        using (_logger.NewScope(s => s.PendingUpload(pendingSubmission)))
        {
            _logger.LogInformation("Registering evidence for upload");
            // Only representations already present in the repository are reported to the item. A
            // video also reports its thumbnail, but only when one is stored.
            if (_evidenceRepository.IdExists(EvidenceRepresentation.Full, evidenceItem.Id))
            {
                evidenceItem.NotifyRepresentationAvailable(EvidenceRepresentation.Full);
            }

            if (evidenceItem.EvidenceType == EvidenceType.Video
                && _evidenceRepository.IdExists(EvidenceRepresentation.Thumbnail, evidenceItem.Id))
            {
                evidenceItem.NotifyRepresentationAvailable(EvidenceRepresentation.Thumbnail);
            }

            // Saving comes before queuing, so the record exists by the time either runner can act
            // on the upload.
            await pendingSubmission.SaveAsync();
            SetupPendingUpload(pendingSubmission, evidenceItem);
        }
    }

    private void AddUploadTask(IPendingUpload pendingUpload)
    {
        // The factory takes the pending upload as its parameter, so each task is bound to exactly
        // one upload.
        var pendingTask = _submitPendingTaskFactory.Create(pendingUpload);
        _uploadTaskRunner.Add(pendingTask);
    }
    
    private void AddValidateTask(IPendingUpload pendingUpload)
    {
        var pendingTask = _validatePendingTaskFactory.Create(pendingUpload);
        _validateTaskRunner.Add(pendingTask);
    }

    public async Task LoadAsync()
    {
        // The saved record is passed to the PendingUpload constructor in place of a file size, and
        // nothing is re-saved on this path.
        var savedPendingUploads = await _pendingEvidenceRepository.GetAllAsync();
        foreach (var saved in savedPendingUploads)
        {
            // A saved record supplies only an id and a MIME type, so the item is looked up or
            // created from those.
            var retrievedInternalEvidenceItem = GetOrCreateEvidenceItem(saved.Id, saved.MimeType);
            var pendingUpload = new PendingUpload(_pendingEvidenceRepository,
                _evidenceRepository,
                _timeProvider,
                retrievedInternalEvidenceItem,
                saved);

            using (_logger.NewScope(s => s.PendingUpload(pendingUpload)))
            {
                // The logged stage is the one restored from the saved record.
                _logger.LogInformation(
                    "Registering saved pending upload {pendingState}", pendingUpload.UploadMonitor.Stage);

                SetupPendingUpload(pendingUpload, retrievedInternalEvidenceItem);
            }
        }
    }

    /// <summary>
    /// Both tasks receive the same pending upload instance, so any state one task writes to it is
    /// visible to the other.
    /// </summary>
    private void SetupPendingUpload(IPendingUpload upload, IInternalEvidenceItem item)
    {
        AddUploadTask(upload);
        AddValidateTask(upload);
        // The item is marked as uploading only after both tasks have been queued.
        item.SetUploading();
    }

    private IInternalEvidenceItem GetOrCreateEvidenceItem(string id, string mimeType)
    {
        // The evidence type is derived from the MIME type, because a saved record holds no type of
        // its own.
        var retrievedEvidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(mimeType);
        return _evidenceService.GetOrCreateInternalItem(id, retrievedEvidenceType);
    }

    public void Unload()
    {
        // Only the runners are cleared; this method leaves the saved pending-upload records alone,
        // so a later LoadAsync can queue them again.
        _uploadTaskRunner.Clear();
        _validateTaskRunner.Clear();
    }
}
