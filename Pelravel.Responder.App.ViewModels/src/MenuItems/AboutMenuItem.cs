/*
 * Menu entry that opens the About dialog when its command runs, passing the localized label to the
 * base class. Running it logs the press and shows the dialog inside a scope for the HelpAbout user
 * action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Availability;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.MenuItems;

/// <summary>
/// View model for the "About" menu item.
/// </summary>
public class AboutMenuItem : MainMenuItemViewModel
{
    private readonly IDialogService _dialogService;
    private readonly INavigationService _navigationService;
    
    /// <inheritdoc cref="AboutMenuItem" />
    public AboutMenuItem
    (
        ILogger<AboutMenuItem> logger, 
        IDialogService dialogService, 
        INavigationService navigationService
    ) : base(logger, Resources.App_AboutMenuItem)
    {
        _dialogService = dialogService;
        _navigationService = navigationService;
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        ShowAboutDialog();
    }


    private void ShowAboutDialog()
    {
        // The discarded variable still holds the scope until the method returns, so the log entry
        // and the dialog call both happen within it.
        using var _ = BeginUserActionScope(UserAction.HelpAbout);
        
        _logger.LogInformation("User pressed about button");
        // With a null dialog service nothing is shown, but the press has already been logged.
        _dialogService?.Show<AboutDialogViewModel>();
    }
}
