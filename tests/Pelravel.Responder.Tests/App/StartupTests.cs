/*
 * Runs the start-up service's start-up work in a test host, with fake start-up-aware components
 * registered next to the host's own services. Each fake writes its name into the host's shared
 * Calls list, so one list holds the order of start-up calls and any later global storage load. A
 * fake given an exception throws it, and the test then expects the result to name the matching
 * error kind and carry that exception. The method is reached through reflection on the
 * IStartupService the host resolves, so the rest of start-up is not run.
 */
using System.Reflection;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Internal.Global.LifeCycle;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// Start-up first hooks the UI thread's dispatcher, which only WPF has, so on Linux its work is
/// run here on its own: the start-up service's start-up work, whose result opens the first login
/// screen.
/// </summary>
public class StartupTests
{
    /// <summary>
    /// GetMethod finds the non-public instance method by its exact name; if that name no longer
    /// matches, it returns null and the call throws a NullReferenceException. Invoke's result is
    /// the method's own Task, cast without awaiting.
    /// </summary>
    private static Task<StartupResult> RunStartupWork(AppTestHost host) =>
        (Task<StartupResult>)typeof(StartupService).GetMethod("InitialiseStartupServices", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(host.Get<IStartupService>(), null)!;

    [Fact]
    public async Task Startup_runs_every_startup_aware_component_then_loads_global_storage()
    {
        // host is declared before it is assigned so the factory lambdas can read host.Calls; they
        // run only when the components are resolved, and by then the assignment has happened.
        AppTestHost? host = null;
        using var _ = host = new AppTestHost(configure: s => s
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "first"))
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "second")));

        StartupResult result = await RunStartupWork(host);

        var order = host.Calls.Where(c => c is "first" or "second" or "LoadGlobalStorageAsync").ToList();
        // The two components may run in either order, so only the sorted first two calls are
        // compared. The global storage load must be the third call.
        Assert.Equal(["first", "second"], order[..2].Order());
        Assert.Equal("LoadGlobalStorageAsync", order[2]);
        Assert.Equal(StartupErrorType.None, result.Error);
    }

    /// <summary>
    /// Each row pairs a storage-side exception with the error kind the start-up result is expected
    /// to report for it.
    /// </summary>
    public static TheoryData<Exception, StartupErrorType> Failures => new()
    {
        { new DatabaseFormatException(RepositoryScope.Global, "2", "1"), StartupErrorType.UnexpectedDatabaseFormat },
        { new StorageException(RepositoryScope.Global, "disk full"), StartupErrorType.Storage },
        { new EncryptionSetupException(false), StartupErrorType.CreateKeyError },
    };

    [Theory]
    [MemberData(nameof(Failures))]
    public async Task A_storage_failure_at_startup_skips_global_storage_and_gives_the_matching_result(Exception failure, StartupErrorType expected)
    {
        AppTestHost? host = null;
        using var _ = host = new AppTestHost(configure: s => s
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "failing", failure)));

        StartupResult result = await RunStartupWork(host);

        // A failing component must stop start-up before global storage is loaded.
        Assert.DoesNotContain("LoadGlobalStorageAsync", host.Calls);
        Assert.Equal(expected, result.Error);
        // Same checks that the result holds the very exception thrown, not a wrapper or a copy.
        Assert.Same(failure, result.Exception);
    }
}
