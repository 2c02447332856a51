/*
 * Adds a developer-tools entry that checks the distribution service's liveness. The command hands
 * the call to the user session service as a fire-and-forget job, and that service supplies the
 * cancellation token. Each run creates a fresh client from the factory.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems.DevTools;

public class CallDistributionLivenessMenuItem : DevToolsSubMenuItem
{
    private readonly IFactory<IDistributionClient> _distributionClientFactory;
    private readonly IUserSessionService _userSessionService;

    public CallDistributionLivenessMenuItem(ILogger<CallDistributionLivenessMenuItem> logger,
        IUiContext uiContext,
        IFactory<IDistributionClient> distributionClientFactory,
        IUserSessionService userSessionService)
        : base(logger, uiContext, Resources.App_CallDistributionLiveness)
    {
        _distributionClientFactory = distributionClientFactory;
        _userSessionService = userSessionService;
    }

    public override void ExecuteCommand()
    {
        _userSessionService.FireAndForgetInSession(CallDistributionLivenessAsync);
    }

    private async Task CallDistributionLivenessAsync(CancellationToken cancellationToken)
    {
        // A new client is created for every call, so no client instance is kept between runs.
        IDistributionClient client = _distributionClientFactory.Create();
        // The result is not used here; only whether the call completes or fails matters.
        await client.CheckLivenessAsync(cancellationToken);
    }
}
