/*
 * Lets shutdown logic act while the main window closes and veto the close through the out cancel
 * flag.
 */
using Pelravel.Responder.App.Services.Global.UI;

namespace Pelravel.Responder.App.Services.Global.LifeCycle
{
    public interface IShutdownService
    {
        void OnMainWindowClosing(IMainWindow mainWindow, out bool cancel);
    }
}
