/*
 * Tests what closing the main window does through IShutdownService, depending on the login state,
 * an update in progress, or sign-out work. The nested types are minimal dialogs and services
 * registered into AppTestHost. MessageDialog keeps the content and buttons passed to OnShown,
 * SignOutWork reports a fixed sign-out state, and ShutdownComponent records its shutdown in the
 * shared calls list. Signed out, the first close is cancelled, shutdown runs in order and ends
 * with a queued close that the next close lets through. Signed in, a close opens a question dialog
 * and shuts nothing down.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Xunit;

namespace Pelravel.Responder.Tests.App;

public class ShutdownTests
{
    /// <summary>The message dialog that the app's view models hand in.</summary>
    internal class MessageDialog(ILogger<BaseDialogViewModel> logger, IUiContext uiContext) : BaseDialogViewModel(logger, uiContext), IMessageDialog
    {
        public MessageDialogIcon Icon => default;
        public object? DynamicTitle => null;
        public string? Content { get; private set; }
        public List<MessageDialogButton> Buttons { get; } = [];

        /// <summary>
        /// Content and buttons are read from the navigation parameters under the
        /// MessageDialogParameters names.
        /// </summary>
        public override void OnShown(NavigationParameters p)
        {
            Content = (string?)p.Get<object>(nameof(MessageDialogParameters.MessageDialogContent));
            Buttons.AddRange(p.Get<IEnumerable<MessageDialogButton>>(nameof(MessageDialogParameters.MessageDialogButtons)));
        }
    }

    /// <summary>The sign-out dialog that the app's view models hand in.</summary>
    internal class SignOutDialog(ILogger<BaseDialogViewModel> logger, IUiContext uiContext) : BaseDialogViewModel(logger, uiContext), ISignOutDialog;

    /// <summary>
    /// State is fixed by the constructor. TryStartSignOut always returns true, and
    /// NotifyStopSignOut raises StateChanged.
    /// </summary>
    internal class SignOutWork(SignOutState state) : ISignOutAware
    {
        public event EventHandler? StateChanged;
        public SignOutState State => state;
        public int Order => 1;
        public void NotifyStopSignOut() => StateChanged?.Invoke(this, EventArgs.Empty);
        public bool TryStartSignOut(bool skipRequested) => true;
        public void Destroy() { }
    }

    internal class ShutdownComponent(List<string> calls) : IShutdownAware
    {
        public Task ShutdownAsync()
        {
            // Writing to the host's call list places this component's shutdown among the other
            // recorded calls.
            calls.Add("shutdown-aware");
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task Closing_when_signed_out_cancels_the_close_shuts_everything_down_then_queues_a_close_that_goes_through()
    {
        // Completes when the window's QueueClose is called.
        var closed = new TaskCompletionSource();
        // host is declared first so the factory below can capture it. The factory runs only when
        // the component is resolved, after host is assigned.
        AppTestHost? host = null;
        using var _ = host = new AppTestHost(configure: s => s.AddSingleton<IShutdownAware>(p => new ShutdownComponent(host!.Calls)));
        // The window fake records into host.Calls, and its QueueClose answer completes the closed
        // task.
        var window = Fake.Of<IMainWindow>(host.Calls, ("QueueClose", (Func<object?[], object?>)(_ => closed.TrySetResult())));
        // The fake host records its own calls, which supply the StopAsync and Dispose entries in
        // the expected order.
        host.Get<IStartupService>().InitializeHostAwareComponents(Fake.Of<IHost>(host.Calls));
        var shutdown = host.Get<IShutdownService>();

        // The first close is cancelled while shutdown goes on; the test waits up to ten seconds
        // for QueueClose.
        shutdown.OnMainWindowClosing(window, out var cancel);
        await closed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // A close after shutdown has finished is not cancelled.
        shutdown.OnMainWindowClosing(window, out var cancelAfterShutdown);

        Assert.True(cancel);
        Assert.False(cancelAfterShutdown);
        // SkipWhile drops the calls made during setup, and reads of State and IsUpdating are
        // filtered out so that only the shutdown steps are compared.
        Assert.Equal(["SendShutdownAsync", "ShutdownAsync", "UnloadGlobalStorageAsync", "shutdown-aware", "StopAsync", "Dispose", "FlushAndCloseLogging", "QueueClose"],
            host.Calls.SkipWhile(c => c != "SendShutdownAsync").Where(c => c is not "State" and not "IsUpdating"));
    }

    [Fact]
    public void Closing_during_an_update_goes_through_without_shutting_down()
    {
        // Logged in, but with an update running.
        using var host = new AppTestHost(LoginState.LoggedIn, updating: true);

        host.Get<IShutdownService>().OnMainWindowClosing(Fake.Of<IMainWindow>(), out var cancel);

        Assert.False(cancel);
        // The close goes through without SendShutdownAsync ever being called.
        Assert.DoesNotContain("SendShutdownAsync", host.Calls);
    }

    /// <summary>
    /// Sign-out work that is in progress or failed leads to a message dialog; pending work leads to
    /// the sign-out dialog.
    /// </summary>
    public static TheoryData<SignOutState, Type> Questions => new()
    {
        { SignOutState.InProgress, typeof(MessageDialog) },
        { SignOutState.Error, typeof(MessageDialog) },
        { SignOutState.Pending, typeof(SignOutDialog) },
    };

    [Theory]
    [MemberData(nameof(Questions))]
    public void Closing_when_signed_in_asks_first_and_shuts_nothing_down(SignOutState work, Type question)
    {
        // The dialog interfaces are registered as transient so the service opens these test types.
        using var host = new AppTestHost(LoginState.LoggedIn, configure: s => s
            .AddSingleton<ISignOutAware>(new SignOutWork(work))
            .AddTransient<IMessageDialog, MessageDialog>()
            .AddTransient<ISignOutDialog, SignOutDialog>());
        var shutdown = host.Get<IShutdownService>();
        var dialogs = host.Get<IDialogService>();

        shutdown.OnMainWindowClosing(Fake.Of<IMainWindow>(), out var cancel);
        // A second close while the question is open is cancelled too, and Assert.Single shows it
        // opens no second dialog.
        shutdown.OnMainWindowClosing(Fake.Of<IMainWindow>(), out var cancelAgain);

        Assert.True(cancel);
        Assert.True(cancelAgain);
        var asked = Assert.Single(dialogs.Region.OpenDialogs);
        Assert.IsType(question, asked);
        if (asked is MessageDialog message)
        {
            // The message dialog is given three buttons.
            Assert.Equal(3, message.Buttons.Count);
        }

        Assert.DoesNotContain("SendShutdownAsync", host.Calls);
    }
}
