/*
 * Dev-tools item that opens the local fake server's web page in the default browser. The address
 * is fixed when the item is created: the localhost prefix plus the port of the base address
 * registered for the client WebSocket service. The click just hands that string to NativeBrowser.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Util.Browser;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

/// <summary>
///     Menu item that launches the Responder FakeManager in the users default browser
/// </summary>
public class OpenFakeManagerWebPageItem : DevToolsSubMenuItem
{
    private const string UrlPrefix = "http://localhost:";
    private readonly string _homePageUrl;

    /// <inheritdoc />
    public OpenFakeManagerWebPageItem(ILogger<OpenFakeManagerWebPageItem> logger,
                                      IUiContext uiContext,
                                      IBaseAddressSource baseAddressSource)
        : base(logger, uiContext, Resources.App_OpenFakeManagerWebPageItem)
    {
        _homePageUrl = $"{UrlPrefix}{baseAddressSource.GetBaseAddress<IClientWebSocketService>().Port}";
    }

    /// <inheritdoc />
    public override void ExecuteCommand()
    {
        NativeBrowser.OpenBrowser(_homePageUrl);
    }
}
