/*
 * Extension methods on IUiContext that route the camera feature's screens. CameraViewModel goes
 * into "MainRegion", while the connection, dashboard and recording playback views take turns
 * inside "CameraMainRegion", and the tags form opens as a dialog. Data reaches the target view
 * model as NavigationParameters keyed by string, so the keys used here ("Device",
 * "RecordingEventId", "Recording") must match what the receiving view model reads. Before some
 * navigations inside "CameraMainRegion", ResetRegionIfNotOfType clears the current view there
 * unless it already has the given type.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.App.ViewModels.Camera.Dialogs;
using Pelravel.Responder.App.ViewModels.Camera.Recordings;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.App.ViewModels.Camera.Connection;
using Pelravel.Responder.App.ViewModels.Camera.Dashboard;

namespace Pelravel.Responder.App.ViewModels.Camera.Navigation;

public static class CameraNavigationExtensions
{
    public static void ShowCameraTagsFormDialog(this IUiContext uiContext, ICameraDevice device, string recordingEventId)
    {
        // These keys must match the ones read in CameraTagsFormDialogViewModel.OnShown, where
        // "Device" is read as ICameraDevice and "RecordingEventId" as string.
        var navigationParameters = new NavigationParameters
        {
            ["Device"] = device,
            ["RecordingEventId"] = recordingEventId
        };
        uiContext.DialogService
                 .Show<CameraTagsFormDialogViewModel>(navigationParameters);
    }

    public static async Task NavigateCameraMainAsync(this IUiContext uiContext)
    {
        await uiContext.NavigationService.NavigateAsync<CameraViewModel>("MainRegion");
    }

    public static async Task NavigateCameraConnectionAsync(this IUiContext uiContext)
    {
        uiContext.ResetRegionIfNotOfType<CameraConnectionViewModel>("CameraMainRegion");
        await uiContext.NavigationService.NavigateAsync<CameraConnectionViewModel>("CameraMainRegion");
    }

    public static async Task NavigateCameraDashboardAsync(this IUiContext uiContext)
    {
        uiContext.ResetRegionIfNotOfType<DashboardViewModel>("CameraMainRegion");
        await uiContext.NavigationService.NavigateAsync<DashboardViewModel>("CameraMainRegion");
    }

    public static void NavigateRecordingPlayback(this IUiContext context, ICameraRecording recording)
    {
        var navigationParameters = new NavigationParameters
        {
            ["Recording"] = recording
        };

        context.NavigationService.NavigateAsync<CameraRecordingPlaybackViewModel>("CameraMainRegion",
                                                                                  navigationParameters);
    }

    /// <summary>
    /// Clears the named region only when it holds a current view model that is not a T. An empty
    /// region, or one already showing a T, is left untouched, and the null-conditional calls let a
    /// null region entry pass without error.
    /// </summary>
    public static void ResetRegionIfNotOfType<T>(this IUiContext context, string regionName)
    {
        var report = context.NavigationService.RegionCollection[regionName];
        IViewModel? currentViewModel = report?.Current;
        if (currentViewModel is not null && currentViewModel is not T)
        {
            report?.ClearRegion();
        }
    }
}
