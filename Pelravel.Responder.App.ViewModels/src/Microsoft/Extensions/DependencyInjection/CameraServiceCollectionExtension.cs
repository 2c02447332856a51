/*
 * Adds the body camera screens to a service collection: the camera screen with its state manager,
 * the connection page, the dashboard with the live view and the recordings, recording playback,
 * the tags dialog, the navigation menu item and the recording status bar item. Every entry is
 * transient; the menu and status bar items are added under their base types, so the main
 * navigation and the status bar gather them with the other parts' items.
 */
using Pelravel.Responder.App.ViewModels.Camera;
using Pelravel.Responder.App.ViewModels.Camera.Connection;
using Pelravel.Responder.App.ViewModels.Camera.Dashboard;
using Pelravel.Responder.App.ViewModels.Camera.Dialogs;
using Pelravel.Responder.App.ViewModels.Camera.Live;
using Pelravel.Responder.App.ViewModels.Camera.MenuItems;
using Pelravel.Responder.App.ViewModels.Camera.Recordings;
using Pelravel.Responder.App.ViewModels.Camera.State;
using Pelravel.Responder.App.ViewModels.Camera.StatusBarItems;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Microsoft.Extensions.DependencyInjection;

public static class CameraServiceCollectionExtension
{
    public static IServiceCollection AddCameraViewModelComponents(this IServiceCollection services)
    {
        services.AddTransient<CameraViewModel>();
        services.AddTransient<CameraStateManager>();
        services.AddTransient<CameraConnectionViewModel>();
        services.AddTransient<DashboardViewModel>();
        services.AddTransient<LiveViewModel>();
        services.AddTransient<CameraRecordingsViewModel>();
        services.AddTransient<CameraRecordingViewModel>();
        services.AddTransient<CameraThumbnailViewModel>();
        services.AddTransient<CameraRecordingPlaybackViewModel>();
        services.AddTransient<CameraTagsFormDialogViewModel>();
        services.AddTransient<CameraTagsFormViewModel>();
        services.AddTransient<NavigationMenuItem, CameraNavigationMenuItem>();
        services.AddTransient<StatusBarItemViewModel, CameraRecordingStatusBarItem>();

        return services;
    }
}
