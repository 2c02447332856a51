/*
 * Tests view-model infrastructure through ViewModelTestHost: menu item commands, command errors
 * and toasts, the messenger, the sign-out service and menu separator visibility. CountingMenuItem
 * counts how often it runs and builds a command that throws. Participant is a sign-out participant
 * whose state and answer the test sets directly.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Xunit;

namespace Pelravel.Responder.Tests.ViewModels;

public class CommandAndMessagingTests
{
    internal class CountingMenuItem(ILogger<MainMenuItemViewModel> logger, IUiContext uiContext) : MainMenuItemViewModel(logger, uiContext, "Count")
    {
        public int Runs { get; private set; }
        public override void ExecuteCommand() => Runs++;
        public LoggingActionCommand Failing(bool showToast) => CreateCommand(UserAction.Retry, Fail, null, showToast);
        private void Fail() => throw new InvalidOperationException();
    }

    internal class Participant(int order, bool starts = true) : ISignOutAware
    {
        private SignOutState _state;
        public event EventHandler? StateChanged;
        public int Order => order;
        public bool Asked { get; private set; }

        public SignOutState State
        {
            get => _state;
            // Each assignment raises StateChanged, even when the value does not change.
            set
            {
                _state = value;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Records that it was asked and answers with the value given at construction.
        /// </summary>
        public bool TryStartSignOut(bool skipRequested)
        {
            Asked = true;
            return starts;
        }
        public void NotifyStopSignOut() { }
        public void Destroy() { }
    }

    public record Note(string Text);

    [Fact]
    public void A_menu_items_command_can_execute_only_while_the_item_is_enabled()
    {
        using var host = new ViewModelTestHost(s => s.AddTransient<CountingMenuItem>());
        var item = host.Get<CountingMenuItem>();
        var changes = 0;
        item.Command.CanExecuteChanged += (_, _) => changes++;

        // Each IsEnabled change raises CanExecuteChanged once, which gives the two changes
        // counted, and TryExecute does nothing while the item is disabled.
        item.IsEnabled = false;
        item.Command.TryExecute();
        Assert.False(item.Command.CanExecute(null));
        Assert.Equal(0, item.Runs);

        item.IsEnabled = true;
        item.Command.TryExecute();
        Assert.Equal(1, item.Runs);
        Assert.Equal(2, changes);
    }

    [Fact]
    public async Task A_failing_command_is_caught_and_shows_the_error_toast_only_when_asked_to()
    {
        using var host = new ViewModelTestHost(s => s.AddTransient<CountingMenuItem>());
        await host.Get<IUserSessionService>().StartSessionAsync();
        var item = host.Get<CountingMenuItem>();
        var toasts = host.Get<IToastNotificationService>();

        item.Failing(showToast: false).Execute(null);
        item.Failing(showToast: true).Execute(null);

        // The toast appears asynchronously, so the test polls for up to about two seconds, then
        // checks that exactly one toast was shown, from the showToast: true call.
        for (var i = 0; i < 100 && toasts.Notifications.Count == 0; i++)
        {
            await Task.Delay(20);
        }
        var toast = Assert.Single(toasts.Notifications);
        Assert.Equal(ToastNotificationType.Error, toast.Type);
    }

    [Fact]
    public void Published_messages_reach_the_subscribers_of_their_type_until_they_unsubscribe()
    {
        using var host = new ViewModelTestHost();
        var messenger = host.Get<IUiContext>().Messenger;
        var received = new List<string>();
        Action<Note> handler = n => received.Add(n.Text);
        messenger.Subscribe(handler);
        // The object subscriber receives nothing, so delivery matches the published type exactly
        // rather than its base types.
        messenger.Subscribe<object>(_ => received.Add("object"));

        messenger.Publish(new Note("first"));
        messenger.Unsubscribe(handler);
        messenger.Publish(new Note("second"));

        Assert.Equal(["first"], received);
    }

    [Fact]
    public void Sign_out_state_follows_the_most_urgent_participant()
    {
        var first = new Participant(1) { State = SignOutState.Complete };
        var second = new Participant(2) { State = SignOutState.Complete };
        using var host = new ViewModelTestHost(s => s.AddSingleton<ISignOutAware>(first).AddSingleton<ISignOutAware>(second));
        var service = host.Get<ISignOutAwareService>();
        var changes = 0;
        service.StateChanged += (_, _) => changes++;
        Assert.Equal(SignOutState.Complete, service.State);

        // The service takes the most urgent state across participants, and these steps show Error
        // above InProgress, InProgress above Pending and Pending above Complete.
        second.State = SignOutState.Pending;
        Assert.Equal(SignOutState.Pending, service.State);
        first.State = SignOutState.InProgress;
        Assert.Equal(SignOutState.InProgress, service.State);
        second.State = SignOutState.Error;
        Assert.Equal(SignOutState.Error, service.State);
        // Only three changes are counted, because this step leaves the combined state at Error and
        // raises no event.
        first.State = SignOutState.Complete;

        Assert.Equal(SignOutState.Error, service.State);
        Assert.Equal(3, changes);
    }

    [Fact]
    public void Starting_sign_out_asks_participants_in_order_and_stops_at_the_first_that_declines()
    {
        var last = new Participant(3);
        var declining = new Participant(2, starts: false);
        var first = new Participant(1);
        // Participants are registered out of order, and the service asks them by Order, so the
        // first is asked, the second declines and the last is never asked.
        using var host = new ViewModelTestHost(s => s
            .AddSingleton<ISignOutAware>(last).AddSingleton<ISignOutAware>(declining).AddSingleton<ISignOutAware>(first));

        host.Get<ISignOutAwareService>().NotifyStartSignOut(false);

        Assert.True(first.Asked);
        Assert.False(last.Asked);
    }

    [Fact]
    public void Menu_separators_show_only_between_visible_items()
    {
        using var host = new ViewModelTestHost();
        var ui = host.Get<IUiContext>();
        var logger = host.Get<ILogger<MenuItemViewModel>>();
        var separators = Enumerable.Range(0, 4).Select(_ => ui.CreateSeparatorMenuItem()).ToList();
        MenuItemViewModel Item(string label) => new(logger, ui, label);

        // Leading and trailing separators and the first of the two adjacent ones stay hidden, so
        // only the separator just before B shows.
        _ = new MenuItemCollection([separators[0], Item("A"), separators[1], separators[2], Item("B"), separators[3]]);

        Assert.Equal([false, false, true, false], separators.Select(x => x.IsVisible));
    }
}
