/*
 * Controls application exit by intercepting the main window's close request and running an ordered
 * shutdown before the window actually closes. The first close attempt is cancelled. For a fully
 * logged-in user it goes through a sign-out dialog; otherwise shutdown starts at once. Shutdown
 * stops location policy, login, global storage, every IShutdownAware service and then the host,
 * and finally queues a second window close. The private state field tells the close handler which
 * phase is running, so close requests are cancelled until shutdown ends.
 */
using System.Linq;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Logging;
using Pelravel.Responder.App.Services.LifeCycle;
using Pelravel.Responder.App.Services.UI;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.Services.Internal.LifeCycle;

public class ShutdownService : IShutdownService, IHostAware
{
    /// <summary>
    /// Phases of exit: NotStarted until shutdown begins, ShuttingDown while it runs, and
    /// ClosingWindow once the window close has been queued and should go through.
    /// </summary>
    private enum ShutdownState
    {
        NotStarted,
        ShuttingDown,
        ClosingWindow,
    }

    private readonly ILogger<ShutdownService> _logger;
    private readonly IStorageManager _storageManager;
    private readonly IEnumerable<IShutdownAware> _shutDownAwareCollection;
    private readonly ILoginManager _loginManager;
    private readonly ILocationPolicyService _locationPolicyService;
    /// <summary>
    /// Tag that marks the sign-out-or-exit prompt so a repeated close attempt does not open it
    /// twice.
    /// </summary>
    private const string DialogTag = "SignOutDialog";
    private ShutdownState _state = ShutdownState.NotStarted;
    private readonly IUpdateService _updateService;
    private readonly IDialogService _dialogService;
    private readonly ISignOutAwareService _signOutAwareService;

    public ShutdownService(ILogger<ShutdownService> logger,
        IStorageManager storageManager,
        IEnumerable<IShutdownAware> shutDownAwareCollection,
        ILoginManager loginManager,
        ILocationPolicyService locationPolicyService,
        IUpdateService updateService,
        IDialogService dialogService,
        ISignOutAwareService signOutAwareService)
    {
        _logger = logger;
        _storageManager = storageManager;
        _shutDownAwareCollection = shutDownAwareCollection;
        _loginManager = loginManager;
        _locationPolicyService = locationPolicyService;
        _updateService = updateService;
        _dialogService = dialogService;
        _signOutAwareService = signOutAwareService;
    }

    public IHost Host { get; set; }

    public void OnMainWindowClosing(IMainWindow mainWindow, out bool cancel)
    {
        var updating = _updateService.IsUpdating;
        _logger.LogInformation("On main window closed, shutdown state={ShutdownState}, updating={Updating}", _state, updating);

        switch (_state)
        {
            case ShutdownState.NotStarted:
                // While an update is in progress the close is allowed straight away, with no
                // sign-out prompt or shutdown sequence.
                if (updating)
                {
                    cancel = false;
                    break;
                }

                // The close is cancelled here; the window closes later through QueueClose at the
                // end of ShutdownAsync.
                cancel = true;
                if (_loginManager.State.IsFullyLoggedIn())
                {
                    // After a failed outbox or sync the user chooses between signing out and
                    // exiting without sign-out; otherwise only the sign-out dialog is shown.
                    switch (_signOutAwareService.State)
                    {
                        case SignOutState.OutboxFailed:
                        case SignOutState.SyncFailed:
                            ShowSignOutOrExitOnlyDialog(mainWindow);
                            break;
                        default:
                            ShowSignOutDialog(mainWindow);
                            break;
                    }
                }
                else
                {
                    FireAndForgetShutdown(mainWindow);
                }

                break;
            // Close requests during shutdown are cancelled so the sequence is not interrupted or
            // started again.
            case ShutdownState.ShuttingDown:
                cancel = true;
                break;
            // ClosingWindow: this is the close queued by ShutdownAsync, so it is allowed.
            default:
                cancel = false;
                break;
        }

        if (cancel)
        {
            _logger.LogInformation("Cancelling main window close");
        }
    }

    private void ShowSignOutOrExitOnlyDialog(IMainWindow mainWindow)
    {
        // Returns without showing anything if a dialog tagged with DialogTag is already open.
        if (_dialogService.Region.OpenDialogs.Any(x => Equals(x.Tag, DialogTag)))
        {
            return;
        }

        // On outbox failure, Exit only first shows a progress dialog that ends in shutdown; on
        // sync failure it shuts down directly. Sign out and exit opens the regular sign-out
        // dialog.
        var buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(Internal.Properties.Resources.App_SignOutAndExitTitle, () => ShowSignOutDialog(mainWindow)),
            MessageDialogButton.ActionButton(Internal.Properties.Resources.App_ExitOnly,
                _signOutAwareService.State == SignOutState.OutboxFailed 
                    ? () => ShowExitOnlyProgressDialog(mainWindow) 
                    : () => FireAndForgetShutdown(mainWindow)),
            MessageDialogButton.CancelButton(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel)
        };

        _dialogService.ShowMessage(Internal.Properties.Resources.App_SignOutAndExitTitle,
            Internal.Properties.Resources.App_SignOutAndExitDescription,
            buttons,
            tag: DialogTag);
    }

    private void ShowExitOnlyProgressDialog(IMainWindow mainWindow)
    {
        var options = new SignOutDialogOptions
        {
            Title = Internal.Properties.Resources.App_Exit,
            ButtonLabel = Internal.Properties.Resources.App_Exit,
            SigningOutLabel = Internal.Properties.Resources.App_Exiting,
            SkipSigningOutLabel = Internal.Properties.Resources.App_ExitingSkip,
            EndOperation = () => FireAndForgetShutdown(mainWindow),
        };

        _dialogService.ShowSignOutDialog(options);
    }

    /// <summary>
    /// EndOperation logs out and then shuts down; SkipOperation shuts down without logging out.
    /// </summary>
    private void ShowSignOutDialog(IMainWindow mainWindow)
    {
        var options = new SignOutDialogOptions
        {
            Title = Internal.Properties.Resources.App_SignOutAndExitTitle,
            ButtonLabel = Internal.Properties.Resources.App_SignOutButtonLabel,
            SigningOutLabel = Internal.Properties.Resources.App_SigningOut,
            SkipSigningOutLabel = Internal.Properties.Resources.App_SigningOutSkip,
            EndOperation = () => SignOutAndShutDownAsync(mainWindow),
            SkipLabel = Internal.Properties.Resources.App_SignOutSkipButtonLabel,
            SkipOperation = () => FireAndForgetShutdown(mainWindow),
        };

        _dialogService.ShowSignOutDialog(options);
    }
    
    /// <summary>
    /// Shutdown starts only after LogoutAsync completes, so logout runs while services and the host
    /// are still running.
    /// </summary>
    private async Task SignOutAndShutDownAsync(IMainWindow mainWindow)
    {
        await _loginManager.LogoutAsync();
        FireAndForgetShutdown(mainWindow);
    }

    /// <summary>
    /// Starts ShutdownAsync without awaiting the returned task, so the caller returns at once.
    /// </summary>
    private void FireAndForgetShutdown(IMainWindow mainWindow)
    {
        ShutdownAsync(mainWindow);
    }

    /// <summary>
    /// Steps run in sequence: location policy, login, global storage, then all IShutdownAware
    /// services concurrently through Task.WhenAll, with the host stopped last. The using block
    /// disposes Host after StopAsync or after any failure.
    /// </summary>
    private async Task ShutdownAsync(IMainWindow mainWindow)
    {
        using var scope = _logger.NewScope(s => s.Operation(ApplicationOperation.ShutDown));

        _logger.LogStartOperation("Beginning application shutdown");
        // Set before the first await so close requests arriving during shutdown are cancelled.
        _state = ShutdownState.ShuttingDown;
        try
        {
            using (Host)
            {
                await _locationPolicyService.SendShutdownAsync();
                await _loginManager.ShutdownAsync();
                await _storageManager.UnloadGlobalStorageAsync();
                _logger.LogInformation("Unloaded storage");

                await Task.WhenAll(_shutDownAwareCollection.Select(x => x.ShutdownAsync()));

                _logger.LogInformation("Stopping host...");
                await Host.StopAsync();
            }

            _logger.LogEndOperationSuccess("Completed shutdown activities");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to shutdown application");
            throw;
        }
        finally
        {
            // Runs even when shutdown fails, so the state moves to ClosingWindow and the queued
            // close is let through instead of cancelled again.
            _state = ShutdownState.ClosingWindow;
            _logger.LogInformation("Queuing main window close");
            mainWindow.QueueClose();
        }
    }
}
