using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Properties;
using System;

namespace Pelravel.Responder.Search.ViewModels.SignOut
{
    public class StateLinkSignOutViewModel : ViewModelBase, ISignOutAware, IDestructible
    {
        private readonly IUiContext _context;
        private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;

        public StateLinkSignOutViewModel(IUiContext context, IStateLinkAuthenticationService stateLinkAuthenticationService)
        {
            _context = context;
            _stateLinkAuthenticationService = stateLinkAuthenticationService;
            _stateLinkAuthenticationService.StatusUpdated += StateLinkAuthenticationServiceOnStatusUpdated;
            UpdateState();
        }
        public event EventHandler StateChanged;

        public SignOutState State => SignOutState.OptionalAction;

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

        public void NotifyStartSignOut()
        {
            _isSigningOut = true;
            UpdateState();
        }

        private void StateLinkAuthenticationServiceOnStatusUpdated(object? sender, StateLinkAuthenticationStatus e)
        {
            _context.DispatchService.InvokeAsync(UpdateState);
        }

        private void UpdateState()
        {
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
            return status switch
            {
                StateLinkAuthenticationStatus.Connecting => Resources.Search_StateLinkSignOutMessage,
                StateLinkAuthenticationStatus.Connected => Resources.Search_StateLinkSignOutMessage,
                StateLinkAuthenticationStatus.NotConnected => null,
                StateLinkAuthenticationStatus.CouldNotConnect => null,
                _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
            };
        }

        public void Destroy()
        {
            _stateLinkAuthenticationService.StatusUpdated -= StateLinkAuthenticationServiceOnStatusUpdated;
        }
    }
}
