/*
 * The unread updates of the current incident that the status bar item holds beside its address;
 * the item destroys it with itself.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.StatusBarItems;

public class CadUnreadUpdatesViewModel(ILogger<CadUnreadUpdatesViewModel> logger, IUiContext uiContext)
    : BaseLoggingViewModel(logger, uiContext), IDestructible
{
    public void Destroy()
    {
    }
}
