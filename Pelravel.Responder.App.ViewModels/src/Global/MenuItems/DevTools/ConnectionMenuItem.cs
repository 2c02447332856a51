/*
 * Adds a checkable developer-tools entry that turns the connection validator's IsConnectionValid
 * flag on and off, which lets a lost connection be simulated.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.App.ViewModels.Global.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

public class ConnectionMenuItem : DevToolsSubMenuItem
{
    private readonly ConnectionValidator _connectionValidator;

    public ConnectionMenuItem(ILogger<ConnectionMenuItem> logger,
        IUiContext uiContext,
        ConnectionValidator connectionValidator)
        : base(logger, uiContext, Resources.App_ConnectionEnabledMenuItem)
    {
        _connectionValidator = connectionValidator;
        IsCheckable = true;
        // Starts from the validator's value at construction, and this class reads the flag only
        // here.
        IsChecked = _connectionValidator.IsConnectionValid;
    }

    public override void ExecuteCommand()
    {
        bool newState = !IsChecked;
        if (newState != IsChecked)
        {
            IsChecked = newState;
            // The menu state is set first and then copied to the validator, so both hold the same
            // value.
            _connectionValidator.IsConnectionValid = IsChecked;
        }
    }
}
