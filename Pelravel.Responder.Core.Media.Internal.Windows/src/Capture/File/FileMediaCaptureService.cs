/*
 * Turns file paths into capture objects, loads their file info inside the user session, and then,
 * for captures without errors, creates evidence items, queues preview generation for photos and
 * videos, and hands each capture to the uploader in the background. Callers first use
 * CreateFilesAsync, then pass its result to StartCaptureAndQueueForUpload. Once every upload has
 * finished, the background work counts failed captures and raises FailureRaised a single time with
 * that count.
 */
namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.File;

using System.Threading;
using System.Threading.Tasks;
using Core.Media.Capture.File;
using Core.Media.Evidence;
using Core.Media.Internal.Context;
using Core.Media.Internal.Evidence;
using Core.Media.Internal.Evidence.Media;
using Core.Media.Internal.Evidence.Models;
using Core.Media.Internal.Windows.Capture.Media;
using Infrastructure.Identity.Session;
using Infrastructure.LocationServices.Service;
using Infrastructure.PendingTask.Runner;
using Infrastructure.PendingTask.Runner.Configs;
using Infrastructure.System.Timers;
using Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public class FileMediaCaptureService : IFileMediaCaptureService, ISessionAware
{
    private readonly IInternalEvidenceService _evidenceService;
    private readonly IEvidenceMediaCaptureUploader _mediaCaptureUploader;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IParameterizedFactory<GeneratePreviewPendingTask, global::Windows.Storage.StorageFile, IInternalEvidenceItem> _thumbnailTaskFactory;
    private readonly IPendingTaskRunner _thumbnailTaskRunner;
    private readonly IUserSessionService _sessionService;
    private readonly ILocationService _locationService;
    private readonly ITimeProvider _timeProvider;

    public event EventHandler<FailedImportEventArgs>? FailureRaised;

    public FileMediaCaptureService(IInternalEvidenceService evidenceService,
        IEvidenceMediaCaptureUploader mediaCaptureUploader,
        ILoggerFactory loggerFactory,
        IPendingTaskRunnerFactory runnerFactory,
        IParameterizedFactory<GeneratePreviewPendingTask, global::Windows.Storage.StorageFile, IInternalEvidenceItem> thumbnailTaskFactory,
        IOptions<EvidenceSettings> settings,
        IUserSessionService sessionService,
        ILocationService locationService,
        ITimeProvider timeProvider)
    {
        _evidenceService = evidenceService;
        _mediaCaptureUploader = mediaCaptureUploader;
        _loggerFactory = loggerFactory;
        _thumbnailTaskFactory = thumbnailTaskFactory;
        _sessionService = sessionService;
        _locationService = locationService;
        _timeProvider = timeProvider;

        // One runner, configured from the ThumbnailGeneratorRunner settings, receives the preview
        // tasks for every batch this instance handles.
        _thumbnailTaskRunner = runnerFactory.Create(settings.Value.ThumbnailGeneratorRunner);
    }

    /// <summary>
    /// The session service supplies the cancellation token that is passed to each file info load.
    /// </summary>
    public Task<IReadOnlyCollection<IFileMediaCapture>> CreateFilesAsync(string[] files)
        => _sessionService.RunInSessionAsync(token => CreateFilesUnsafeAsync(files, token));

    private async Task<IReadOnlyCollection<IFileMediaCapture>> CreateFilesUnsafeAsync(string[] files, CancellationToken token)
    {
        var fileCaptures = CreateFileCaptures(files);
        // File info loads run concurrently, and the list is returned only after every load
        // completes.
        await Task.WhenAll(fileCaptures.Select(f => f.LoadFileInfoAsync(token)));
        return fileCaptures.ToList();
    }

    public IReadOnlyCollection<IEvidenceItem> StartCaptureAndQueueForUpload(IReadOnlyCollection<IFileMediaCapture> fileCaptures)
    {
        // Only FileEvidenceMediaCapture instances with no error go forward; others are dropped
        // here and never reach the failure count. For example, 5 captures with 2 errors yield 3
        // evidence items.
        var captureAndEvidenceItems = fileCaptures.OfType<FileEvidenceMediaCapture>()
            .Where(x => x.Error == FileMediaCaptureError.None)
            .Select(f => (f, CreateAndInitializeEvidenceItem(f)))
            .ToList();
        // This call returns without waiting, so capture and upload continue in the background and
        // the returned items may still be in progress.
        StartCaptureAndQueueForUpload(captureAndEvidenceItems);
        return captureAndEvidenceItems.Select(e => e.Item2).ToList();
    }

    private List<FileEvidenceMediaCapture> CreateFileCaptures(string[] fileNames)
        => fileNames.Select(x => new FileEvidenceMediaCapture(_loggerFactory.CreateLogger<FileEvidenceMediaCapture>(), _evidenceService, x, _locationService, _timeProvider))
            .ToList();

    private IInternalEvidenceItem CreateAndInitializeEvidenceItem(FileEvidenceMediaCapture capture)
    {
        var evidenceItem = capture.CreateAndInitializeEvidenceItem();

        // Only photos and videos get a preview task, and the item is marked as generating previews
        // after the task is queued.
        if (evidenceItem.EvidenceType is EvidenceType.Video or EvidenceType.Photo)
        {
            var pendingTask = _thumbnailTaskFactory.Create(capture.StorageFile, evidenceItem);
            _thumbnailTaskRunner.Add(pendingTask);

            evidenceItem.GeneratingPreviews();
        }

        return evidenceItem;
    }

    private void StartCaptureAndQueueForUpload(List<(FileEvidenceMediaCapture, IInternalEvidenceItem)> captureAndEvidenceItems)
        => _sessionService.FireAndForgetInSession(token => StartCaptureAndQueueForUploadAsync(captureAndEvidenceItems, token));

    private async Task StartCaptureAndQueueForUploadAsync(List<(FileEvidenceMediaCapture, IInternalEvidenceItem)> captureAndEvidenceItems, CancellationToken cancellationToken)
    {
        // All uploads are awaited before counting, so the count covers every capture. Since each
        // had no error when it was filtered, any error here arose during capture or upload. For
        // example, 3 started and 1 failed raises FailureRaised with 1.
        await Task.WhenAll(captureAndEvidenceItems.Select(c => CaptureAndQueueForUploadAsync(c.Item1, c.Item2)));
        var errors = captureAndEvidenceItems.Select(e => e.Item1).Count(f => f.Error != FileMediaCaptureError.None);
        if (errors > 0)
        {
            FailureRaised?.Invoke(this, new FailedImportEventArgs(errors));
        }
    }

    private Task CaptureAndQueueForUploadAsync(FileEvidenceMediaCapture fileCapture, IInternalEvidenceItem evidenceItem) =>
        _mediaCaptureUploader.CaptureAndQueueForUploadAsync(fileCapture, evidenceItem, fileCapture.UploadFileName);

    /// <summary>
    /// Only the queued preview tasks are cleared; this call does not touch captures already handed
    /// to the uploader.
    /// </summary>
    public void Unload()
        => _thumbnailTaskRunner.Clear();
}
