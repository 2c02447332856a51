/*
 * Builds a dependency-injection container holding the view-model infrastructure, then overrides
 * the UI dispatcher and the platform-bound services so view models run in a plain test process.
 * Each test creates its own host, resolves services through Get and disposes the host to dispose
 * the container. The replacement dispatcher runs calls inline on the caller's thread. The platform
 * services are proxies that throw on any call, so a test that reaches them fails instead of
 * passing silently. The file also defines the screens and dialog whose counters the navigation
 * tests assert on.
 */
using System.Reactive.Concurrency;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Tests.ViewModels;

/// <summary>
/// The view-model infrastructure as AddViewModelInfrastructureComponents registers it. The Windows
/// part (Infrastructure.ViewModels.Internal.Windows) needs a running WPF application, so its dispatcher is replaced by one that runs work
/// inline, and the Windows-only services the UI context carries are empty proxies.
/// </summary>
internal sealed class ViewModelTestHost : IDisposable
{
    public ViewModelTestHost(Action<IServiceCollection>? configure = null)
    {
        // The container resolves the last registration of a service type, so registrations made
        // after AddViewModelInfrastructureComponents win; that is how the inline dispatcher
        // replaces the real one.
        var services = new ServiceCollection()
            .AddLogging()
            .AddIdentityInfrastructureComponents()
            .AddViewModelInfrastructureComponents()
            .AddSingleton<IUiDispatchService, InlineDispatchService>()
            .AddSingleton(Unused<IClipboardManager>())
            .AddSingleton(Unused<ICollectionViewManager>())
            .AddSingleton(Unused<INativeDialogService>())
            .AddSingleton(Unused<IAudioService>())
            .AddSingleton(Unused<INotificationService>())
            .AddTransient<PageViewModel>()
            .AddTransient<OtherPageViewModel>()
            .AddTransient<TransientPageViewModel>()
            .AddTransient<TestDialogViewModel>();
        // configure runs after the defaults, so a test can add types or override any of these
        // registrations before the provider is built.
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public ServiceProvider Services { get; }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public void Dispose() => Services.Dispose();

    /// <summary>
    /// DispatchProxy.Create requires T to be an interface; every call on the result is routed to
    /// UnusedProxy.Invoke.
    /// </summary>
    internal static T Unused<T>() where T : class => DispatchProxy.Create<T, UnusedProxy>();

    public class UnusedProxy : DispatchProxy
    {
        /// <summary>
        /// Throwing with the member's name shows which service a failing test reached.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
            throw new NotSupportedException(targetMethod?.Name);
    }

    internal sealed class InlineDispatchService : IUiDispatchService
    {
        /// <summary>
        /// ImmediateScheduler runs scheduled work at once on the calling thread, so reactive
        /// pipelines finish before the call returns.
        /// </summary>
        public IScheduler Scheduler => ImmediateScheduler.Instance;
        public bool IsRunningOnUiThread() => true;
        public void AssertIsRunningOnUiThread(string? message = null) { }

        public Task InvokeAsync(Action action, CancellationToken cancellationToken = default)
        {
            // Running the action synchronously and returning a completed task lets awaiting code
            // continue without yielding.
            action();
            return Task.CompletedTask;
        }

        public Task<TResult> InvokeAsync<TResult>(Func<TResult> func, CancellationToken cancellationToken = default) => Task.FromResult(func());
        /// <summary>
        /// Async operations are started directly and their own task is returned, so the result
        /// completes exactly when the operation does.
        /// </summary>
        public Task InvokeAsync(Func<Task> operation, CancellationToken cancellationToken = default) => operation();
        public Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> operation, CancellationToken cancellationToken = default) => operation();
        /// <summary>
        /// The switch and continuation helpers throw, so any test that reaches them fails with
        /// NotSupportedException.
        /// </summary>
        public IContinueOnUiTask SwitchToUiAsync() => throw new NotSupportedException();
        public IContinueOnUiTask<TResult> SwitchToUiAsync<TResult>(TResult result) => throw new NotSupportedException();
        public IContinueOnUiTask ContinueOnUiAsync(Task task) => throw new NotSupportedException();
        public IContinueOnUiTask<TResult> ContinueOnUiAsync<TResult>(Task<TResult> task) => throw new NotSupportedException();
    }
}

/// <summary>A screen that records what navigation tells it.</summary>
internal class PageViewModel(ILogger<PageViewModel> logger, IUiContext uiContext) : BaseNavigationViewModel(logger, uiContext)
{
    /// <summary>
    /// Holds one entry per OnNavigatedTo call, in order, with the parameters received.
    /// </summary>
    public List<NavigationParameters> Arrivals { get; } = [];
    public int Leaves { get; private set; }
    public bool Destroyed { get; private set; }
    public bool AcceptsRepeat { get; set; }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // The base call runs first, which records the region that the tests read through
        // page.Region.
        base.OnNavigatedTo(region, p);
        Arrivals.Add(p);
    }

    public override void OnNavigatingFrom(IRegion region) => Leaves++;
    /// <summary>
    /// Returning true lets a region reuse this instance for a repeat navigation. The flag is false
    /// by default, so each navigation normally builds a new screen.
    /// </summary>
    public override bool IsNavigationTarget(IRegion region, NavigationParameters p) => AcceptsRepeat;
    public override void Destroy() => Destroyed = true;
}

/// <summary>
/// A distinct type with the same recording behaviour, so tests can move between two screens.
/// </summary>
internal class OtherPageViewModel(ILogger<PageViewModel> logger, IUiContext uiContext) : PageViewModel(logger, uiContext);

internal class TransientPageViewModel(ILogger<PageViewModel> logger, IUiContext uiContext) : PageViewModel(logger, uiContext)
{
    /// <summary>
    /// Marks this screen to be left out of the region's journal.
    /// </summary>
    public override bool IsNavigationTransient(IRegion region) => true;
}

internal class TestDialogViewModel(ILogger<BaseDialogViewModel> logger, IUiContext uiContext) : BaseDialogViewModel(logger, uiContext)
{
    public bool AllowClose { get; set; } = true;
    public int Shown { get; private set; }
    public int Closed { get; private set; }

    /// <summary>
    /// Close consults this check, while ForceClose does not.
    /// </summary>
    public override bool CanClose() => AllowClose;
    public override void OnShown(NavigationParameters p) => Shown++;
    public override void OnClosed() => Closed++;
}
