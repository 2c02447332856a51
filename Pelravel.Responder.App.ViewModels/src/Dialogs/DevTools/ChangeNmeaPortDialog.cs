/*
 * Lets the user pick one TCP port number and applies it to every injected NMEA location source.
 * The text starts from the first source's current listen port, or "0" when there are no sources.
 * Each edit re-checks whether OK is enabled, and OK writes the parsed port to every source and
 * then closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.App.ViewModels.Dialogs.DevTools
{
  public class ChangeNmeaPortDialog : BaseDialogViewModel
  {
    private readonly List<INmeaLocationSource> _locationSources;
    private string                             _nmeaPort;

    public ChangeNmeaPortDialog(ILogger<ChangeNmeaPortDialog> logger, IEnumerable<INmeaLocationSource> locationSources)
      : base(logger)
    {
      Title = Resources.App_ChangeNmeaPortTitle;

      // OK is enabled only when the text parses to a port from 0 to 65535 and no active TCP
      // connection is using it as its local port.
      OkCommand = new ActionCommand(Ok, () => IsValidPort(ToNmeaPortInt()));
      CancelCommand = new ActionCommand(Close);

      _locationSources = locationSources.ToList();
      // The NmeaPort setter calls OkCommand.RaiseCanExecuteChanged, so OkCommand must already be
      // assigned before this line runs.
      NmeaPort = _locationSources.Select(s => s.ListenPort.ToString()).FirstOrDefault() ?? "0";
    }

    public string NmeaPort
    {
      get => _nmeaPort;
      set
      {
        if (SetProperty(ref _nmeaPort, value))
        {
          OkCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public IEnumerable<MessageDialogButton> Buttons => new List<MessageDialogButton>
    {
      new (Infrastructure.ViewModels.Properties.Resources.Infrastructure_Ok, OkCommand, MessageButtonStyle.Accept),
      new (Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel, CancelCommand, MessageButtonStyle.Deny)
    };

    private ActionCommand OkCommand { get; }

    private void Ok()
    {
      int port = ToNmeaPortInt();
      foreach (INmeaLocationSource locationSource in _locationSources)
      {
        locationSource.ListenPort = port;
      }

      Close();
    }

    private ActionCommand CancelCommand { get; }

    /// <summary>
    /// Queries the live TCP connection table on every call. For example, "8080" fails while any
    /// connection has local port 8080.
    /// </summary>
    private static bool IsValidPort(int port)
      => port is >= 0 and <= 65535 &&
         IPGlobalProperties
           .GetIPGlobalProperties()
           .GetActiveTcpConnections()
           .All(x => x.LocalEndPoint.Port != port);

    /// <summary>
    /// Text that does not parse, such as "abc" or an empty string, becomes -1, which the range
    /// check in IsValidPort rejects.
    /// </summary>
    private int ToNmeaPortInt() => int.TryParse(_nmeaPort, out int result) ? result : -1;
  }
}
