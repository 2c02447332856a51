/*
 * Restores and activates the application's main window, doing the window work through the UI
 * dispatch service because WPF windows may only be touched on their own thread.
 */
using System.Windows;

using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Window;

public class WindowUtils(IUiDispatchService uiDispatchService) : IWindowUtils
{
    /// <summary>
    /// The returned task is discarded: off the UI thread this returns before the window moves,
    /// while on the UI thread the work runs inline.
    /// </summary>
    public void BringMainWindowToFront()
    {
        // Handle thread safely
        uiDispatchService.InvokeAsync(BringMainWindowToFrontUnsafe);
    }

    //*************************************************************************************
    // Method assumes handling on UI thread
    //*************************************************************************************
    private static void BringMainWindowToFrontUnsafe()
    {
        // Does nothing when no main window is set.
        if (Application.Current.MainWindow is { } window)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                // A minimized window is restored to Normal before activation, and a maximized
                // window keeps its state.
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }
    }
}
