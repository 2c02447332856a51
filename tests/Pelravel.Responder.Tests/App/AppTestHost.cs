using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Tests.ViewModels;

namespace Pelravel.Responder.Tests.App;

/// <summary>
/// The global app services as AddAppServiceComponents registers them, on the view-model
/// infrastructure. What other parts, Windows or WPF hand in stands in a fake that adds each call to
/// Calls: the main window, the login screens' navigation, the error display, the host name, the
/// storage manager, the login manager, location policy, logging, application info and updates.
/// </summary>
internal sealed class AppTestHost : IDisposable
{
    private readonly ViewModelTestHost _host;

    public AppTestHost(LoginState loginState = LoginState.LoggedOutPinAvailable, bool updating = false,
        Action<IServiceCollection>? configure = null)
    {
        _host = new ViewModelTestHost(services =>
        {
            services
                .AddSystemInfrastructureComponents()
                .AddAppServiceComponents()
                .AddSingleton<IHostEnvironment>(new HostingEnvironment { EnvironmentName = "Test", ApplicationName = "Responder", ContentRootPath = AppContext.BaseDirectory })
                .AddSingleton(Fake.Of<IMainWindow>(Calls))
                .AddSingleton(Fake.Of<ILoginViewModelNavigationManager>(Calls))
                .AddSingleton(Fake.Of<IErrorDisplayer>(Calls))
                .AddSingleton(Fake.Of<IHostInfoService>(Calls))
                .AddSingleton(Fake.Of<IStorageManager>(Calls))
                .AddSingleton(Fake.Of<ILoginManager>(Calls, ("State", loginState)))
                .AddSingleton(Fake.Of<ILocationPolicyService>(Calls))
                .AddSingleton(Fake.Of<ILoggingService>(Calls))
                .AddSingleton(Fake.Of<IApplicationInfo>(Calls, ("Version", "5.2"), ("PackageInfo", Fake.Of<IPackageInfo>())))
                .AddSingleton(Fake.Of<IUpdateService>(Calls, ("IsUpdating", updating)));
            configure?.Invoke(services);
        });
    }

    public List<string> Calls { get; } = new();

    public IServiceProvider Services => _host.Services;

    public T Get<T>() where T : notnull => _host.Get<T>();

    public void Dispose() => _host.Dispose();
}

/// <summary>
/// A start-up-aware component that adds its name to the calls when it starts, and then fails with
/// the exception given, if any.
/// </summary>
internal sealed class StartupComponent(List<string> calls, string name, Exception? failure = null) : IStartupAware
{
    public async Task StartupAsync()
    {
        await Task.Yield();
        lock (calls)
        {
            calls.Add(name);
        }

        if (failure != null)
        {
            throw failure;
        }
    }
}
