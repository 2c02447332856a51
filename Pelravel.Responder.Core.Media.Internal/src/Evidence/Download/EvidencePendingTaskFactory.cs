/*
 * Builds evidence pending tasks and initializes each one on its item before returning it, so
 * callers receive tasks that are already subscribed to the item's events. Download tasks are
 * chosen by representation and share one IEvidenceDownloader. The description save and send tasks
 * receive the repository, the client factory and the device and install services instead.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download;

public class EvidencePendingTaskFactory(
    ILoggerFactory loggerFactory,
    IEvidenceDownloader evidenceDownloader,
    IDescriptionRepository descriptionRepository,
    IFactory<IEvidenceClient> evidenceClient,
    IDeviceService deviceService,
    IAppInstallInfoService appInstallInfoService) : IEvidencePendingTaskFactory
{
    private readonly ILoggerFactory _loggerFactory = loggerFactory;
    private readonly IEvidenceDownloader _evidenceDownloader = evidenceDownloader;
    private readonly IDescriptionRepository _descriptionRepository = descriptionRepository;
    private readonly IFactory<IEvidenceClient> _evidenceClient = evidenceClient;
    private readonly IDeviceService _deviceService = deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService = appInstallInfoService;

    public DownloadEvidenceMediaPendingTask CreateDownloadPendingTask(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation)
    {
        // Full relies on the constructor's default representation, while Placeholder passes its own to
        // the same class; only Thumbnail gets the eager, high-priority subclass.
        DownloadEvidenceMediaPendingTask task = representation switch
        {
            EvidenceRepresentation.Full => new DownloadEvidenceMediaPendingTask(_loggerFactory.CreateLogger<DownloadEvidenceMediaPendingTask>(), _evidenceDownloader),
            EvidenceRepresentation.Thumbnail => new DownloadThumbnailPendingTask(_loggerFactory.CreateLogger<DownloadThumbnailPendingTask>(), _evidenceDownloader),
            EvidenceRepresentation.Placeholder => new DownloadEvidenceMediaPendingTask(_loggerFactory.CreateLogger<DownloadEvidenceMediaPendingTask>(), _evidenceDownloader, EvidenceRepresentation.Placeholder),
            EvidenceRepresentation.ContentLink => new DownloadContentLinkPendingTask(_loggerFactory.CreateLogger<DownloadContentLinkPendingTask>(), _evidenceDownloader),
            EvidenceRepresentation.Description => new DownloadDescriptionPendingTask(_loggerFactory.CreateLogger<DownloadDescriptionPendingTask>(), _evidenceDownloader),
            _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
        };
        
        // Each call subscribes a new task to the item's events, so two tasks created for one item
        // both react to its changes; for a thumbnail that is already requested, Initialize also
        // makes the task pending before it is returned.
        task.Initialize(evidenceItem);
        
        return task;
    }

    public SaveDescriptionPendingTask CreateSaveDescriptionPendingTask(IInternalEvidenceItem evidenceItem)
    {
        // The save task receives only the description repository, with no gateway client or
        // downloader.
        var task = new SaveDescriptionPendingTask(_loggerFactory.CreateLogger<SaveDescriptionPendingTask>(), _descriptionRepository);
        
        task.Initialize(evidenceItem);
        
        return task;
    }

    public SendDescriptionPendingTask CreateSendDescriptionPendingTask(IInternalEvidenceItem evidenceItem)
    {
        // The send task receives the client factory itself rather than a client created from it.
        var task = new SendDescriptionPendingTask(_loggerFactory.CreateLogger<SendDescriptionPendingTask>(), _evidenceClient, _deviceService, _appInstallInfoService);
        
        task.Initialize(evidenceItem);
        
        return task;
    }
}
