/*
 * Lets a developer change the listening port of every position-data source in one step. The text
 * field starts from the first source's port, or "0" when there are no sources. OK is enabled only
 * when the text parses to a port in range that no active TCP connection uses locally. Confirming
 * writes the port to every source and closes the dialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Resources = Pelravel.Responder.App.ViewModels.Global.Properties.Resources;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs.DevTools;

public class ChangeNmeaPortDialog : BaseDialogViewModel
{
    /// <summary>
    /// Copied to a list once, so the constructor and Ok work on the same set of sources.
    /// </summary>
    private readonly List<INmeaLocationSource> _locationSources;
    private string _nmeaPort;

    public ChangeNmeaPortDialog(ILogger<ChangeNmeaPortDialog> logger, IUiContext uiContext, IEnumerable<INmeaLocationSource> locationSources)
        :base(logger, uiContext)
    {
        Title = Resources.App_ChangeNmeaPortTitle;

        // The can-execute check parses and validates on every query, including the scan of active
        // connections.
        OkCommand = CreateCommand(UserAction.DialogOk, Ok, () =>
        {
            return IsValidPort(ToNmeaPortInt());
        });

        CancelCommand = CreateCommand(UserAction.DialogClose, Close);
        _locationSources = locationSources.ToList();
        // Only the first source's port is shown as the starting text.
        NmeaPort = _locationSources.Select(s => s.ListenPort.ToString()).FirstOrDefault("0");
    }

    public string NmeaPort
    {
        get => _nmeaPort ;
        set
        {
            if (SetProperty(ref _nmeaPort, value))
            {
                // Every edit re-evaluates whether OK is enabled.
                OkCommand.RaiseCanExecuteChanged();
            }
        }
    }

    public IEnumerable<MessageDialogButton> Buttons => new List<MessageDialogButton>()
    {
        new(
            InfrastructureResources.Infrastructure_Ok,
            OkCommand,
            MessageButtonStyle.Primary),
        new(
            InfrastructureResources.Infrastructure_Cancel,
            CancelCommand,
            MessageButtonStyle.Secondary)
    };


    #region OK Command

    private ActionCommandBase OkCommand { get; }

    private void Ok()
    {
        var nmeaPort = ToNmeaPortInt();

        // All sources receive the same port.
        foreach (var locationSource in _locationSources)
        {
            locationSource.ListenPort = nmeaPort;
        }

        Close();
    }
    #endregion

    #region Cancel Command

    private ActionCommandBase CancelCommand { get; }
    #endregion
    #region Validation
    /// <summary>
    /// Accepts 0 to 65535 and rejects a port that appears as the local port of any active TCP
    /// connection.
    /// </summary>
    private static bool IsValidPort(int port)
    {
        if (port < 0 || port > IPEndPoint.MaxPort)
            return false;

        var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
        var tcpConnections = ipGlobalProperties.GetActiveTcpConnections();
        return tcpConnections.All(x => x.LocalEndPoint.Port != port);
    }
    #endregion
    private int ToNmeaPortInt()
    {
        // Text that does not parse becomes -1, which IsValidPort rejects; for example "abc" gives
        // -1, and "70000" parses but fails the range check.
        return int.TryParse(_nmeaPort, out var nmeaPort) ? nmeaPort : -1;
    }
}
