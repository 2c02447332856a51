using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Tests.PendingTask;
using Pelravel.Responder.Tests.Storage;
using Pelravel.Responder.Tests.ViewModels;

namespace Pelravel.Responder.Tests.Preferences;

/// <summary>
/// One run of the program with the preferences parts as the host registers them, on the
/// view-model infrastructure of ViewModelTestHost and the storage of StorageTestHost in a test
/// folder, with the save runner from appsettings.json. The comms status that the runner's
/// conditions ask is the pending-task tests' switch.
/// </summary>
internal sealed class PreferencesTestHost : IAsyncDisposable
{
    private static readonly IConfiguration s_appSettings = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build();

    private readonly ViewModelTestHost _host;
    private bool _signedIn;

    public PreferencesTestHost(string root, Action<IServiceCollection>? configure = null)
    {
        var comms = new PendingTaskTestHost.CommsSwitch();
        _host = new ViewModelTestHost(services =>
        {
            StorageTestHost.AddStorage(services, root)
                .AddSystemInfrastructureComponents()
                .AddPendingTaskInfrastructureComponents()
                .AddSingleton<ICommsStatusManager>(comms)
                .AddSingleton<INetworkInfoService>(comms)
                .AddPreferencesComponents()
                .Configure<PreferencesSettings>(s_appSettings.GetSection("Preferences"));
            configure?.Invoke(services);
        });
    }

    public IUserPreferencesService User => Get<IUserPreferencesService>();

    public IGlobalPreferencesService Global => Get<IGlobalPreferencesService>();

    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>The program's start: global storage and what loads with it.</summary>
    public Task StartAsync() => Get<IStorageManager>().LoadGlobalStorageAsync();

    /// <summary>Sign-in as the login session manager runs it.</summary>
    public async Task SignInAsync(string user, string agency = "agency")
    {
        await Get<IUserSessionService>().StartSessionAsync();
        await Get<IStorageManager>().LoadSessionStorageAsync(agency, user);
        var notifier = Get<ISessionAwareNotifier>();
        notifier.NotifyLoadingComplete();
        notifier.NotifySessionStarted();
        _signedIn = true;
    }

    public async Task SignOutAsync()
    {
        _signedIn = false;
        await Get<IUserSessionService>().EndSessionAsync();
        await Get<IStorageManager>().UnloadSessionStorageAsync();
        Get<ISessionAwareNotifier>().NotifySessionEnded();
    }

    /// <summary>Saves run in the background: waits until the repository holds what is expected.</summary>
    public static async Task SavedAsync<T>(IItemRepository<T> repository, Func<T, bool> expected) where T : class
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (await repository.TryGetAsync() is not { } stored || !expected(stored))
            await Task.Delay(20, timeout.Token);
    }

    public async ValueTask DisposeAsync()
    {
        if (_signedIn)
            await SignOutAsync();
        _host.Dispose();
    }
}
