using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Xunit;

namespace Pelravel.Responder.Tests.Host;

public class HostConfigurationTests
{
    /// <summary>
    /// The host is built exactly as App builds it, and serves the joined parts' services that run
    /// on this machine (the rest need Windows or parts that have not joined yet).
    /// </summary>
    [Theory]
    [InlineData(typeof(IParameterizedFactory))]
    [InlineData(typeof(ILoggingService))]
    [InlineData(typeof(ITimeProvider))]
    [InlineData(typeof(ICultureService))]
    [InlineData(typeof(IFileOpener))]
    [InlineData(typeof(IUserSessionService))]
    [InlineData(typeof(IGlobalSessionService))]
    [InlineData(typeof(IHostInfoService))]
    [InlineData(typeof(IApplicationInfo))]
    [InlineData(typeof(IUpdateService))]
    [InlineData(typeof(ITaskRunnerEnableCondition))]
    [InlineData(typeof(IHttpHandlerFactory))]
    [InlineData(typeof(IBaseAddressSource))]
    public void CreateHost_ServesTheJoinedParts(Type serviceType)
    {
        using IHost host = new HostConfiguration().CreateHost();

        Assert.NotNull(host.Services.GetRequiredService(serviceType));
    }
}
