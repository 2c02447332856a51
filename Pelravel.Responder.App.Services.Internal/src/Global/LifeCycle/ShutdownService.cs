/*
 * Decides whether a main-window close may proceed, and runs application shutdown. The first close
 * is cancelled unless an update is in progress. If the user is fully logged in, a sign-out prompt
 * is shown; otherwise shutdown starts directly. Shutdown notifies location policy and login,
 * unloads storage, runs every IShutdownAware participant, and then stops the host. It then sets
 * _state to ClosingWindow and queues a second close, which is allowed through. Host must be
 * assigned before shutdown runs.
 */
using System.Linq;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.Services.Internal.Global.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Resources = Pelravel.Responder.App.Services.Global.Properties.Resources;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.Services.Internal.Global.LifeCycle;

public class ShutdownService : IShutdownService, IHostAware
{
    private readonly ILogger<ShutdownService> _logger;
    private readonly IStorageManager _storageManager;
    private readonly IEnumerable<IShutdownAware> _shutDownAwareCollection;
    private readonly ILoginManager _loginManager;
    private readonly ILocationPolicyService _locationPolicyService;
    /// <summary>
    /// Moves only forward, NotStarted to ShuttingDown to ClosingWindow, and only ShutdownAsync
    /// changes it.
    /// </summary>
    private ShutdownState _state = ShutdownState.NotStarted;
    private readonly IUpdateService _updateService;
    private readonly IDialogService _dialogService;
    private readonly ISignOutAwareService _signOutAwareService;
    private readonly IUiContext _uiContext;
    private readonly ILoggingService _loggingService;
    /// <summary>
    /// Marks the choice dialog so that a repeated close attempt does not open a second copy.
    /// </summary>
    private const string DialogTag = "SignOutDialog";

    public ShutdownService(ILogger<ShutdownService> logger, IStorageManager storageManager,
        IEnumerable<IShutdownAware> shutDownAwareCollection, ILoginManager loginManager,
        ILocationPolicyService locationPolicyService, IUpdateService updateService, IDialogService dialogService,
        ISignOutAwareService signOutAwareService, IUiContext uiContext, ILoggingService loggingService)
    {
        _logger = logger;
        _storageManager = storageManager;
        _shutDownAwareCollection = shutDownAwareCollection;
        _loginManager = loginManager;
        _locationPolicyService = locationPolicyService;
        _updateService = updateService;
        _dialogService = dialogService;
        _signOutAwareService = signOutAwareService;
        _uiContext = uiContext;
        _loggingService = loggingService;
    }

    /// <summary>
    /// ShutdownAsync stops and disposes this host, so it must be non-null by then.
    /// </summary>
    public IHost? Host { get; set; }

    public void OnMainWindowClosing(IMainWindow mainWindow, out bool cancel)
    {
        bool isUpdating = _updateService.IsUpdating;
        _logger.LogInformation("On main window closed, shutdown state={ShutdownState}, updating={Updating}", _state,
            isUpdating);

        switch (_state)
        {
            case ShutdownState.NotStarted:
                // During an update the close goes through at once, with no sign-out prompt and no
                // shutdown sequence.
                if (isUpdating) // don't cancel close when app is updating
                {
                    cancel = false;
                }
                else
                {
                    // The close is cancelled here; the window closes later, when ShutdownAsync
                    // calls QueueClose.
                    cancel = true;
                    if (_loginManager.State.IsFullyLoggedIn())
                    {
                        // While a sign-out is in progress or has failed, the user first chooses
                        // between signing out and exiting only; every other state goes straight
                        // to the sign-out dialog.
                        switch (_signOutAwareService.State)
                        {
                            case SignOutState.InProgress:
                            case SignOutState.Error:
                                ShowSignOutOrExitOnlyDialog(mainWindow);
                                break;

                            case SignOutState.Pending:
                            case SignOutState.Complete:
                            default:
                                ShowSignOutDialog(mainWindow);
                                break;
                        }
                    }
                    else 
                    {
                        // Without a full login, shutdown starts without a prompt; it is not
                        // awaited, so this handler returns at once.
                        _ = ShutdownAsync(mainWindow); // fire and forget
                    }
                }

                break;
            // Close attempts that arrive while shutdown is running are cancelled.
            case ShutdownState.ShuttingDown:
                cancel = true;
                break;
            // Reached in ClosingWindow, the close that ShutdownAsync queued, which is let through.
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
        // If a dialog with this tag is already open, nothing more is shown.
        if (_dialogService.Region.OpenDialogs.Any(x => Equals(x.Tag, DialogTag)))
        {
            return;
        }

        // Sign out opens the full sign-out dialog, Exit only shuts down without logging out, and
        // Cancel just dismisses the dialog.
        var buttons = new List<MessageDialogButton>()
        {
            MessageDialogButton.DefaultButton(Resources.App_SignOut,
                () => ShowSignOutDialog(mainWindow)
            ),
            MessageDialogButton.ActionButton(Resources.App_ExitOnly,
                () => _ = ShutdownAsync(mainWindow)
            ),
            MessageDialogButton.CancelButton(InfrastructureResources.Infrastructure_Cancel)
        };

        _dialogService.ShowMessage(Resources.App_ExitAndSignOutTitle, Resources.App_ExitAndSignOutDescription,
            buttons, default(MessageDialogIcon), DialogTag);
    }

    private void ShowSignOutDialog(IMainWindow mainWindow)
    {
        // EndOperation logs out and then shuts down, and ExitWithoutSignOutOperation shuts down
        // directly; neither operation is awaited.
        var options = new SignOutDialogOptions()
        {
            Title = Resources.App_ExitAndSignOutTitle,
            ButtonLabel = Resources.App_SignOut,
            SigningOutLabel = Resources.App_SigningOutProgressLabel,
            SkipInProgressItemsLabel = Resources.App_SignOutSkipInProgressItems,
            EndOperation = () => _ = SignOutAndShutDownAsync(mainWindow),
            ExitWithoutSignOutLabel = Resources.App_ExitWithoutSignOutLabel,
            ExitWithoutSignOutOperation = () => _ = ShutdownAsync(mainWindow)
        };
        _uiContext.ShowSignOutDialog(options);
    }

    /// <summary>
    /// Shutdown starts only after logout completes; if LogoutAsync throws, no shutdown is started.
    /// </summary>
    private async Task SignOutAndShutDownAsync(IMainWindow mainWindow)
    {
        await _loginManager.LogoutAsync();
        _ = ShutdownAsync(mainWindow); // fire and forget
    }

    private async Task ShutdownAsync(IMainWindow mainWindow)
    {
        using (_logger.NewScope(s => s.Operation(ApplicationOperation.ShutDown)))
        {
            _logger.LogStartOperation("Beginning application shutdown");
            // The state is set before the first await, so close attempts arriving during shutdown
            // are cancelled.
            _state = ShutdownState.ShuttingDown;
            try
            {
                // The host is disposed when this block ends, whether StopAsync succeeds or fails.
                using (Host)
                {
                    await _locationPolicyService.SendShutdownAsync();
                    await _loginManager.ShutdownAsync();
                    await _storageManager.UnloadGlobalStorageAsync();
                    _logger.LogInformation("Unloaded storage");
                    // All participants run concurrently, and any participant's exception is
                    // rethrown here after all of them finish.
                    await Task.WhenAll(_shutDownAwareCollection.Select(x => x.ShutdownAsync()));
                    _logger.LogInformation("Stopping host...");
                    await Host.StopAsync();
                }

                _logger.LogEndOperationSuccess("Completed shutdown activities");
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Failed to shutdown application");
                // After logging, the exception is rethrown; the finally block still runs first.
                throw;
            }
            finally
            {
                // Runs on success and on failure alike: the state lets the next close through, and
                // logging is flushed before the window close is queued.
                _state = ShutdownState.ClosingWindow;
                _logger.LogInformation("Queuing main window close");
                _loggingService.FlushAndCloseLogging();
                mainWindow.QueueClose();
            }
        }
    }

    private enum ShutdownState
    {
        NotStarted,
        ShuttingDown,
        ClosingWindow
    }
}
