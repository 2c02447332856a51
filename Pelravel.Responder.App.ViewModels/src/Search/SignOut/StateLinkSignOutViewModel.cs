/*
 * Supplies a sign-out step that shows a message while the StateLink authentication status is in
 * progress or authenticated, and clears it once sign-out starts. The constructor subscribes to the
 * service's status updates and computes the first message. Each update is passed through the UI
 * context's dispatch service before the message is recomputed. TryStartSignOut and
 * NotifyStopSignOut set and clear a signing-out flag that hides the message, and Destroy detaches
 * the subscription.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using System;

namespace Pelravel.Responder.App.ViewModels.Search.SignOut
{
    public class StateLinkSignOutViewModel : ViewModelBase, ISignOutAware, IDestructible
    {
        private readonly IUiContext _context;
        private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;

        public StateLinkSignOutViewModel(IUiContext context, IStateLinkAuthenticationService stateLinkAuthenticationService)
        {
            _context = context;
            _stateLinkAuthenticationService = stateLinkAuthenticationService;
            // The service's event keeps a reference to this instance until Destroy removes the
            // handler.
            _stateLinkAuthenticationService.StatusUpdated += StateLinkAuthenticationServiceOnStatusUpdated;
            UpdateState();
        }
        public event EventHandler StateChanged;

        /// <summary>
        /// Reported as Complete whatever the signing-out flag or the authentication status.
        /// </summary>
        public SignOutState State => SignOutState.Complete;

        public int Order => 800;

        public string? Message
        {
            get => _message;
            private set => SetProperty(ref _message, value);
        }
        private bool _isSigningOut;
        private string? _message;

        public void NotifyStopSignOut()
        {
            _isSigningOut = false;
            UpdateState();
        }

        /// <summary>
        /// Always accepts the request and returns true, hiding the message until NotifyStopSignOut
        /// is called.
        /// </summary>
        public bool TryStartSignOut(bool skipRequested)
        {
            _isSigningOut = true;
            UpdateState();
            return true;
        }

        private void StateLinkAuthenticationServiceOnStatusUpdated(object? sender, StateLinkAuthenticationStatus e)
        {
            _context.DispatchService.InvokeAsync(UpdateState);
        }

        private void UpdateState()
        {
            // While signing out, the message stays hidden whatever the current status is.
            if (_isSigningOut)
            {
                Message = null;
            }
            else
            {
                Message = ConvertAuthStatusToMessage(_stateLinkAuthenticationService.AuthenticationStatus);
            }
        }

        private static string? ConvertAuthStatusToMessage(StateLinkAuthenticationStatus status)
        {
            // InProgress and Authenticated share one message, NotAuthenticated and Error give
            // null, and any other value throws ArgumentOutOfRangeException.
            return status switch
            {
                StateLinkAuthenticationStatus.InProgress => Resources.Search_StateLinkSignOutMessage,
                StateLinkAuthenticationStatus.Authenticated => Resources.Search_StateLinkSignOutMessage,
                StateLinkAuthenticationStatus.NotAuthenticated => null,
                StateLinkAuthenticationStatus.Error => null,
                _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
            };
        }

        public void Destroy()
        {
            _stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;
        }
    }
}
