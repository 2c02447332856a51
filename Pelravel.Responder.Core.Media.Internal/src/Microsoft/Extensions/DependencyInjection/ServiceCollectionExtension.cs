/*
 * Registers the media part: the settings of the "Evidence" section (the evidence client's base
 * address and the runners of the background jobs), the evidence, description and pending-upload
 * repositories, the evidence service with its item factory, downloads and descriptions, the upload
 * service with its submit and validate pending tasks, the capture uploader, the generated-PDF
 * capture, the PDF provider and the processor of description changes. The services that keep state
 * for a session hear the session.
 */
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Capture;
using Pelravel.Responder.Core.Media.Internal.Context;
using Pelravel.Responder.Core.Media.Internal.Distribution;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Download;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Presentation.File;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Internal.Upload.Digester;
using Pelravel.Responder.Core.Media.Internal.Upload.Models;
using Pelravel.Responder.Core.Media.Internal.Upload.PendingTasks;
using Pelravel.Responder.Core.Media.Internal.Upload.Storage;
using Pelravel.Responder.Core.Media.Internal.Upload.Uploader;
using Pelravel.Responder.Core.Media.Presentation.File;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddMediaComponents(this IServiceCollection services)
    {
        services.AddOptions<EvidenceSettings>().BindConfiguration("Evidence");
        services.AddBaseAddressConfig<IEvidenceClient, EvidenceSettings>(settings => settings.BaseUrl!);

        services.AddSingleton<IEvidenceRepository, EvidenceRepository>();
        services.AddSingleton<IDescriptionRepository, DescriptionRepository>();
        services.AddSingleton<IUserPendingEvidenceRepository, UserPendingEvidenceRepository>();

        services.AddSingleton<IEvidenceDownloader, EvidenceDownloader>();
        services.AddSingleton<IEvidencePendingTaskFactory, EvidencePendingTaskFactory>();
        services.AddSingleton<IInternalDescriptionService, ISessionAware, DescriptionService>();
        services.AddSingleton<IMediaFactory, MediaFactory>();
        services.AddSingleton<IOrphanedMediaDeleter, OrphanedMediaDeleter>();
        services.AddSingleton<IEvidenceService, IInternalEvidenceService, ISessionAware, EvidenceService>();

        services.AddSingleton<IEvidenceDigester, EvidenceDigester>();
        services.AddSingleton<IEvidenceUploader, EvidenceUploader>();
        services.AddTransientWithParameterizedServiceFactory<SubmitEvidencePendingTask, IPendingUpload>();
        services.AddTransientWithParameterizedServiceFactory<ValidateUploadEvidencePendingTask, IPendingUpload>();
        services.AddSingleton<IEvidenceUploadService, ISessionAware, EvidenceUploadService>();
        services.AddSingleton<IEvidenceMediaCaptureUploader, EvidenceMediaCaptureUploader>();

        services.AddSingleton<IGeneratedPdfCaptureService, GeneratedPdfCaptureService>();
        services.AddSingleton<IPdfProvider, PdfProvider>();
        services.AddSingleton<IDistributionChangeProcessor, EvidenceDescriptionDistributionChangeProcessor>();
        return services;
    }
}
