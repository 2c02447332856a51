using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Xunit;

namespace Pelravel.Responder.Tests.Host;

public class HostConfigurationTests
{
    [Fact]
    public void CreateHost_BuildsTheHostAsTheAppDoes()
    {
        using IHost host = new HostConfiguration().CreateHost();

        Assert.NotNull(host.Services);
    }
}
