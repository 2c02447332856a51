using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class StartupTests
{
    [Fact]
    public async Task Startup_runs_every_startup_aware_component_then_loads_global_storage_then_opens_login_and_shows_the_main_window()
    {
        AppTestHost? host = null;
        using var _ = host = new AppTestHost(configure: s => s
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "first"))
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "second")));

        host.Get<IStartupService>().Startup();
        await host.MainWindowShown;

        var order = host.Calls.Where(c => c is "Initialise" or "first" or "second" or "LoadGlobalStorageAsync"
            or "ShowInitialLoginViewModelAsync" or "Show").ToList();
        Assert.Equal("Initialise", order[0]);
        Assert.Equal(["first", "second"], order[1..3].Order());
        Assert.Equal(["LoadGlobalStorageAsync", "ShowInitialLoginViewModelAsync", "Show"], order[3..]);
        Assert.Equal(StartupErrorType.None, host.Result!.Error);
    }

    public static TheoryData<Exception, StartupErrorType> Failures => new()
    {
        { new DatabaseFormatException(RepositoryScope.Global, "2", "1"), StartupErrorType.UnexpectedDatabaseFormat },
        { new StorageException(RepositoryScope.Global, "disk full"), StartupErrorType.Storage },
        { new EncryptionSetupException(false), StartupErrorType.CreateKeyError },
    };

    [Theory]
    [MemberData(nameof(Failures))]
    public async Task A_storage_failure_at_startup_skips_global_storage_and_opens_login_with_the_matching_result(Exception failure, StartupErrorType expected)
    {
        AppTestHost? host = null;
        using var _ = host = new AppTestHost(configure: s => s
            .AddSingleton<IStartupAware>(p => new StartupComponent(host!.Calls, "failing", failure)));

        host.Get<IStartupService>().Startup();
        await host.MainWindowShown;

        Assert.DoesNotContain("LoadGlobalStorageAsync", host.Calls);
        Assert.Equal(expected, host.Result!.Error);
        Assert.Same(failure, host.Result.Exception);
        Assert.Equal(["ShowInitialLoginViewModelAsync", "Show"], host.Calls.SkipWhile(c => c != "ShowInitialLoginViewModelAsync"));
    }
}
