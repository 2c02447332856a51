/*
 * Checks that, after AddBiometricsWindowsInfrastructureComponents, the resolved IBiometricsService
 * is one of the resolved IStartupAware services, which needs both registrations to give the same
 * object.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Xunit;

namespace Pelravel.Responder.Tests.Biometrics;

public class BiometricsRegistrationTests
{
    [Fact]
    public void BiometricsService_IsAStartupComponent_SoItsAvailabilityIsCheckedAtStartup()
    {
        var provider = new ServiceCollection()
            .AddBiometricsWindowsInfrastructureComponents()
            .BuildServiceProvider();

        var biometrics = provider.GetRequiredService<IBiometricsService>();

        Assert.Contains(biometrics, provider.GetServices<IStartupAware>().Cast<object>());
    }
}
