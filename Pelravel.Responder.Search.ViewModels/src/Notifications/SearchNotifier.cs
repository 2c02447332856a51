/*
 * Shows an error toast when StateLink authentication becomes inactive while notifications are
 * enabled. It listens to the authentication service's status events, queues their handling onto
 * the dispatcher, and lets a SearchNotifierConfigMessage switch notifications on or off. Both
 * paths first close any toast tagged with the StateLink key. Destroy detaches both subscriptions.
 */
using JetBrains.Annotations;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Properties;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Search.ViewModels.Notifications;

[UsedImplicitly]
public class SearchNotifier : ViewModelBase, ISearchNotifier
{
	private const string SateLinkErrorKey = "StateLinkError";

	private readonly IUiContext _context;
	private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;

	/// <summary>
	/// Starts false, so no toast can appear until a config message enables it. It is cleared after
	/// a LoggedOut or Inactive status, so each enable leads to at most one toast.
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
		// The open toast is closed before the flag changes, so enabling and disabling both clear a
		// stale error.
		await CloseStateLinkErrorAsync();

		_enableStateLinkNotifications = message.EnableStateLinkNotifications;
	}

	private void StateLinkAuthenticationServiceOnStatusUpdated(object sender, StateLinkAuthenticationStatus e)
	{
		// Handling is queued onto the dispatcher before any toast is touched.
		_context.DispatchService.InvokeAsync(() => OnStateLinkStatusUpdated(e));
	}

	private async void OnStateLinkStatusUpdated(StateLinkAuthenticationStatus status)
	{
		// With notifications enabled, LoggedOut disables them and closes the toast without showing
		// a new one. Inactive disables them and shows the error. Any other status, or a disabled
		// flag, does nothing.
		if (_enableStateLinkNotifications && (status == StateLinkAuthenticationStatus.LoggedOut || status == StateLinkAuthenticationStatus.Inactive))
		{
			// Cleared before the await, so a second status arriving while the toast closes finds
			// the flag already false.
			_enableStateLinkNotifications = false;
			await CloseStateLinkErrorAsync();

			if (status == StateLinkAuthenticationStatus.Inactive)
			{
				_context.ToastNotificationService.ShowError(Resources.Search_StateLinkAuthErrorToast,
					new ToastConfig { Key = SateLinkErrorKey });
			}
		}
	}

	private Task CloseStateLinkErrorAsync()
	{
		return _context.ToastNotificationService.CloseAllWithKeyAsync(SateLinkErrorKey);
	}

	public void Destroy()
	{
		_stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;
		_context.Messenger.Unsubscribe<SearchNotifierConfigMessage>(OnStateLinkMessageReceived);
	}
}
