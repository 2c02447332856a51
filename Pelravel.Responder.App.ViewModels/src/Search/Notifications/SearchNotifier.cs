/*
 * Turns state link sign-in status changes into at most one error toast per enable, controlled by a
 * flag that configuration messages set. Status events are handed to the UI dispatcher, then
 * checked against the flag. The first NotAuthenticated or Error status clears the flag and closes
 * any earlier toast, and only Error shows a new one tagged with the shared key. A config message
 * closes tagged toasts before setting the flag. Destroy removes both subscriptions.
 */
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Search.Notifications;

/// <summary>
/// SearchNotifier
/// </summary>
public class SearchNotifier : BaseViewModel, ISearchNotifier, IDestructible
{
    /// <summary>
    /// Tags every toast this class shows, so CloseAllWithKeyAsync can find and remove them all by
    /// this key.
    /// </summary>
    private const string StateLinkErrorKey = "StateLinkError";

    private readonly IUiContext _context;

    private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;

    /// <summary>
    /// Starts false, so no toast appears until a SearchNotifierConfigMessage turns it on.
    /// </summary>
    private bool _enableStateLinkNotifications;

    public SearchNotifier(IUiContext context, IStateLinkAuthenticationService stateLinkAuthenticationService)
    {
        _context = context;
        _stateLinkAuthenticationService = stateLinkAuthenticationService;
        _stateLinkAuthenticationService.StatusUpdated += StateLinkAuthenticationServiceOnStatusUpdated;

        _context.Messenger.Subscribe<SearchNotifierConfigMessage>(OnStateLinkMessageReceived);
    }

    private async void OnStateLinkMessageReceived(SearchNotifierConfigMessage message)
    {
        // Tagged toasts are closed first, and the flag only changes after that close completes.
        await CloseStateLinkErrorAsync();
        _enableStateLinkNotifications = message.EnableStateLinkNotifications;
    }

    private void StateLinkAuthenticationServiceOnStatusUpdated(object? sender, StateLinkAuthenticationStatus e)
    {
        // The status is handled through the dispatch service rather than inline, so the flag and
        // the toast calls run on the UI context's dispatcher.
        _context.DispatchService.InvokeAsync(() => OnStateLinkStatusUpdated(e));
    }

    private async void OnStateLinkStatusUpdated(StateLinkAuthenticationStatus status)
    {
        if (_enableStateLinkNotifications is not true) return;
        // Other statuses leave the flag set: after Authenticated and then Error, the first is
        // ignored and the second shows the toast.
        if (status is not (StateLinkAuthenticationStatus.NotAuthenticated or StateLinkAuthenticationStatus.Error)) return;

        // Cleared before the await, so a second failure that arrives while the close is running
        // stops at the first check and adds no duplicate toast.
        _enableStateLinkNotifications = false;
        await CloseStateLinkErrorAsync();

        // NotAuthenticated also turns the flag off and closes the toast, but shows nothing new.
        if (status is StateLinkAuthenticationStatus.Error)
        {
            _context.ToastNotificationService.ShowError(
                Properties.Resources.Search_StateLinkAuthErrorToast,
                new ToastConfig { Key = StateLinkErrorKey });
        }
    }

    private Task CloseStateLinkErrorAsync()
    {
        return _context.ToastNotificationService.CloseAllWithKeyAsync(StateLinkErrorKey);
    }

    public void Destroy()
    {
        // Both unsubscribes mirror the constructor, so the service and the messenger stop calling
        // this instance.
        _stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;
        _context.Messenger.Unsubscribe<SearchNotifierConfigMessage>(OnStateLinkMessageReceived);
    }
}
