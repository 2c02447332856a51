using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Xunit;

namespace Pelravel.Responder.Tests.Host;

public class HostConfigurationTests
{
    /// <summary>
    /// The host is built exactly as App builds it, and serves a service of every joined part.
    /// </summary>
    [Theory]
    [InlineData(typeof(IParameterizedFactory))]
    [InlineData(typeof(ILoggingService))]
    [InlineData(typeof(ITimeProvider))]
    [InlineData(typeof(ICultureService))]
    [InlineData(typeof(IFileOpener))]
    public void CreateHost_ServesTheJoinedParts(Type serviceType)
    {
        using IHost host = new HostConfiguration().CreateHost();

        Assert.NotNull(host.Services.GetRequiredService(serviceType));
    }
}
