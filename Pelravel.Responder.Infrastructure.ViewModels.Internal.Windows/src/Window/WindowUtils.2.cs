/*
 * Brings the application's main window to the front, routing the work through the UI dispatch
 * service so it can be called from any thread.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Window;


namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Window;

public class WindowUtils : IWindowUtils
{
    private readonly IUiDispatchService _uiDispatchService;

    public WindowUtils(
        IUiDispatchService uiDispatchService)
    {
        _uiDispatchService = uiDispatchService;
    }


    public void BringMainWindowToFront()
    {
        // The returned task is discarded, so callers neither wait for the window nor see its
        // exceptions.
        _ = _uiDispatchService.InvokeAsync(BringMainWindowToFrontUnsafe);
    }


    private static void BringMainWindowToFrontUnsafe()
    {
        var mainWindow = System.Windows.Application.Current.MainWindow;
        if (mainWindow != null)
        {
            if (mainWindow.WindowState == System.Windows.WindowState.Minimized)
            {
                mainWindow.WindowState = System.Windows.WindowState.Normal;
            }

            mainWindow.Activate();
        }
    }
}
