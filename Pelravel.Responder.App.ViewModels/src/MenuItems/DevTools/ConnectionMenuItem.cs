/*
 * Lets a developer switch a shared ConnectionValidator's IsConnectionValid flag from a checkable
 * menu item. Each command flips the item's check state and then writes the new state to the
 * validator.
 */
#nullable disable
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Comms.Status;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools
{
  public class ConnectionMenuItem : DevToolsSubMenuItem
  {
    private readonly ConnectionValidator _connectionValidator;

    public ConnectionMenuItem(
      ILogger<ConnectionMenuItem> logger,
      ConnectionValidator connectionValidator) : base(logger, Resources.App_ConnectionEnabledMenuItem)
    {
      _connectionValidator = connectionValidator;

      IsCheckable = true;
      // Starts checked exactly when the validator reports a valid connection at construction time.
      IsChecked = _connectionValidator.IsConnectionValid;
    }

    public override void ExecuteCommand()
    {
      bool newIsCheckedValue = !IsChecked;
      if (newIsCheckedValue != IsChecked)
      {
        IsChecked = newIsCheckedValue;
        // The check state is set first and then copied into the validator, so both agree after
        // each click.
        _connectionValidator.IsConnectionValid = IsChecked;
      }
    }
  }
}
