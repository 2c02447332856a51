/*
 * Dev tools menu command that asks the distribution gateway whether it is alive. ExecuteCommand
 * hands CallDistributionLivenessAsync to the user session service as a fire-and-forget job and
 * returns without awaiting it. The job then creates a distribution client from the factory and
 * awaits its liveness check, passing along the cancellation token that the session service gives
 * the job.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.MenuItems.DevTools;

public class CallDistributionLivenessMenuItem : DevToolsSubMenuItem
{
    private readonly IFactory<IDistributionClient> _distributionClientFactory;
    private readonly IUserSessionService _userSessionService;

    public CallDistributionLivenessMenuItem(ILogger<CallDistributionLivenessMenuItem> logger, IFactory<IDistributionClient> distributionClientFactory, IUserSessionService userSessionService) : base(logger, Resources.App_CallDistributionLiveness)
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
        // Each run gets its own client from the factory; no client is kept in a field between
        // clicks.
        var client = _distributionClientFactory.Create();
        await client.CheckLivenessAsync(cancellationToken);
    }
}
