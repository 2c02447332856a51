/*
 * Single window operation: bringing the main window to the front.
 */
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.ViewModels.Window;
public interface IWindowUtils
{
    void BringMainWindowToFront();
}
