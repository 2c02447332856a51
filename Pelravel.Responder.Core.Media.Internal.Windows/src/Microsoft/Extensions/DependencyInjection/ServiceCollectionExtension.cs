/*
 * Registers the Windows side of the media part: photo, audio and video capture with its device
 * watchers and the preview and audio level monitors, the file import with its preview generation,
 * the barcode scanner, the device choice, audio playback and the image source. They use
 * Windows.Media, Windows.Devices and WPF types when they run, so the host keeps this registration
 * with the WPF ones.
 */
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Barcode;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Audio;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.File;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Photo;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video;
using Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Audio;
using Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Image;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Windows.Storage;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddMediaWindowsComponents(this IServiceCollection services)
    {
        services.AddSingleton<AudioMediaCaptureFactory>();
        services.AddSingleton<VideoMediaCaptureFactory>();
        services.AddSingleton<PhotoMediaCaptureFactory>();
        services.AddTransientWithServiceFactory<IAudioRecordingMonitor, AudioRecordingMonitor>();
        services.AddTransientWithServiceFactory<IVideoPreviewMonitor, VideoPreviewMonitor>();
        services.AddSingleton<IEvidenceMediaCaptureService, ISessionAware, EvidenceMediaCaptureService>();

        services.AddSingleton<IImportedMediaPreviewGenerator, ImportedMediaPreviewGenerator>();
        services.AddTransientWithParameterizedServiceFactory<GeneratePreviewPendingTask, StorageFile, IInternalEvidenceItem>();
        services.AddSingleton<IFileMediaCaptureService, ISessionAware, FileMediaCaptureService>();

        services.AddTransient<IBarcodeDetectionService, BarcodeDetectionService>();
        services.AddTransient<IMediaDeviceChoiceSelector, MediaDeviceChoiceSelector>();
        services.AddSingleton<IAudioPlayerFactory, AudioPlayerFactory>();
        services.AddSingleton<IImageSourceProvider, ImageSourceProvider>();
        return services;
    }
}
