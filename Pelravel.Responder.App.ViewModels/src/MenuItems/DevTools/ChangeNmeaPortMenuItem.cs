/*
 * Dev tools entry whose only action is asking the dialog service to show ChangeNmeaPortDialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Dialogs.DevTools;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class ChangeNmeaPortMenuItem : DevToolsSubMenuItem
{
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Takes a logger factory rather than a typed logger because LocationSourceMenuItem constructs
    /// this item directly with its own factory.
    /// </summary>
    public ChangeNmeaPortMenuItem(ILoggerFactory loggerFactory, IDialogService dialogService) : base(loggerFactory.CreateLogger<ChangeNmeaPortMenuItem>(), Resources.App_ChangeNmeaPortTitle)
    {
        _dialogService = dialogService;
    }

    public override void ExecuteCommand()
    {
        _dialogService.Show<ChangeNmeaPortDialog>();
    }
}
