/*
 * Opens the system browser on a localhost page whose port comes from the base address for the
 * client WebSocket service. The URL is built once in the constructor and reused by every command.
 */
#nullable disable
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Util.Browser;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools
{
  public class OpenFakeManagerWebPageItem : DevToolsSubMenuItem
  {
    private const string UrlPrefix = "http://localhost:";

    private readonly string _homePageUrl;

    public OpenFakeManagerWebPageItem(
      ILogger<OpenFakeManagerWebPageItem> logger,
      IBaseAddressSource baseAddressSource) : base(logger, Resources.App_OpenFakeManagerWebPageItem)
    {
      _homePageUrl = UrlPrefix + baseAddressSource.GetBaseAddress<IClientWebSocketService>().Port;
    }

    public override void ExecuteCommand()
    {
      NativeBrowser.OpenBrowser(_homePageUrl, false);
    }
  }
}
