/*
 * Registers the application-info components with AddApplicationInfoInfrastructureComponents over
 * in-memory settings. It then replaces the package source with one that reports no package, and
 * the install-info repository with one held in memory. The tests read version and channel from the
 * settings, run the update check through the one start-up-aware component, and check the update
 * status flags. They also load and unload global storage to see that the install id is made once
 * and then reused.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Windows.ApplicationModel;
using Xunit;

namespace Pelravel.Responder.Tests.ApplicationInfo;

/// <summary>
/// The application-info part as the host registers it, run as an unpackaged program (Windows hands
/// in the package; here there is none) and with the install id kept in memory instead of storage.
/// </summary>
public sealed class ApplicationInfoTests : IDisposable
{
    private readonly ServiceProvider _services;
    /// <summary>
    /// Registered as the repository; it counts its writes so a test can see how often an install id
    /// was stored.
    /// </summary>
    private readonly MemoryInstallInfo _saved = new();

    public ApplicationInfoTests()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApplicationInfo:ReleaseChannel"] = "Stable",
            ["ApplicationInfo:ReleaseVersionNumber"] = "5.2.0.17",
            ["ApplicationInfo:ReleaseVersionLabel"] = "5.2",
        }).Build();
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(configuration)
            .AddApplicationInfoInfrastructureComponents();
        // Replace drops the registration the components made for this service type and adds the
        // given singleton, so the provider resolves the test's objects instead.
        services.Replace(ServiceDescriptor.Singleton<IPackageSource>(new NoPackage()));
        services.Replace(ServiceDescriptor.Singleton<IAppInstallInfoRepository>(_saved));
        _services = services.BuildServiceProvider();
    }

    public void Dispose() => _services.Dispose();

    [Fact]
    public void ApplicationInfo_ComesFromTheSettings_WithNoPackageWhenUnpackaged()
    {
        var info = _services.GetRequiredService<IApplicationInfo>();

        // Version is expected to come from ReleaseVersionLabel, not from the full version number.
        Assert.Equal("5.2", info.Version);
        Assert.Equal("Stable", info.ReleaseChannel);
        // The full version number goes to a static logging variable, which is shared by every test
        // in the process.
        Assert.Equal("5.2.0.17", GlobalLoggingVariables.AppVersion);
        Assert.False(info.PackageInfo.HasCurrentPackage);
        Assert.Null(info.PackageInfo.Version);
    }

    [Fact]
    public async Task UpdateCheckAtStartup_ReportsNotUpdatableWithoutAPackage()
    {
        var updates = _services.GetRequiredService<IUpdateService>();
        var checking = new List<bool>();
        // RunContinuationsAsynchronously stops the awaiting test from continuing inside the event
        // handler that sets the result.
        var reported = new TaskCompletionSource<IUpdateStatus>(TaskCreationOptions.RunContinuationsAsynchronously);
        updates.IsCheckingChanged += (_, value) => checking.Add(value);
        updates.LastStatusUpdated += (_, status) => reported.TrySetResult(status);
        Assert.Equal(UpdateAvailability.NotChecked, updates.LastStatus.Availability);

        // Single throws unless exactly one start-up-aware component is registered, so this also
        // checks that the update service is that one.
        await _services.GetServices<IStartupAware>().Single().StartupAsync();
        // The status may be reported after StartupAsync returns, so the test waits for the event,
        // for at most ten seconds.
        var status = await reported.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal(UpdateAvailability.NotUpdatable, status.Availability);
        Assert.False(status.UpdateAvailable);
        Assert.Same(status, updates.LastStatus);
        // Checking is expected to go true and then false, once each, for one check.
        Assert.Equal(new[] { true, false }, checking);
        // With no package, an update attempt returns false, and the service does not stay in the
        // updating state.
        Assert.False(await updates.TryUpdateAsync(_ => { }, restart: false));
        Assert.False(updates.IsUpdating);
    }

    [Fact]
    public void UpdateStatus_FlagsFollowTheAvailability()
    {
        var now = DateTime.Now;

        Assert.True(UpdateStatus.CreateFakeUpdate(now).UpdateAvailable);
        var offline = UpdateStatus.CreateOffline(now);
        Assert.True(offline.IsOffline);
        Assert.False(offline.UpdateAvailable);
        // An HTTP failure gives the Error availability, with HasError set and no update available.
        var failed = UpdateStatus.Create(now, new HttpRequestException("unreachable"));
        Assert.Equal(UpdateAvailability.Error, failed.Availability);
        Assert.True(failed.HasError);
        Assert.False(failed.UpdateAvailable);
    }

    [Fact]
    public async Task InstallId_IsMadeOnceAndKeptAcrossLoads()
    {
        var installInfo = _services.GetRequiredService<IAppInstallInfoService>();
        var component = _services.GetServices<IGlobalStorageComponent>().Single();

        await component.LoadGlobalStorageAsync();
        var id = installInfo.AppInstallationInfo.AppInstallId;
        await component.UnloadGlobalStorageAsync();
        // Unloading global storage clears the install info in the service.
        Assert.Null(installInfo.AppInstallationInfo);
        await component.LoadGlobalStorageAsync();

        Assert.True(Guid.TryParse(id, out _));
        Assert.Equal(id, installInfo.AppInstallationInfo.AppInstallId);
        // The second load finds the saved value and reuses it, so over two loads the id is written
        // only once.
        Assert.Equal(1, _saved.Puts);
    }

    private sealed class NoPackage : IPackageSource
    {
        public bool HasCurrentPackage => false;
        /// <summary>
        /// These return null! to fill the interface, while HasCurrentPackage reports false.
        /// </summary>
        public Package CurrentPackage => null!;
        public Package CurrentPackageFromPackageManager => null!;
    }

    private sealed class MemoryInstallInfo : IAppInstallInfoRepository
    {
        private SavedAppInstallInfo? _value;

        public int Puts { get; private set; }
        public Task<bool> HasValueAsync() => Task.FromResult(_value != null);
        /// <summary>
        /// Both getters return whatever is held, which is null when nothing has been put.
        /// </summary>
        public Task<SavedAppInstallInfo> TryGetAsync() => Task.FromResult(_value!);
        public Task<SavedAppInstallInfo> GetAsync() => Task.FromResult(_value!);
        /// <summary>
        /// The assignment clears the value, and the Task&lt;SavedAppInstallInfo?&gt; it yields
        /// serves as the plain Task.
        /// </summary>
        public Task RemoveAsync() => Task.FromResult(_value = null);

        public Task PutAsync(SavedAppInstallInfo value)
        {
            Puts++;
            _value = value;
            return Task.CompletedTask;
        }
    }
}
