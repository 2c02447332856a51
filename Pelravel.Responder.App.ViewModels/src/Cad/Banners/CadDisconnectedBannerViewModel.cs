/*
 * Drives a banner that is shown while the dispatch link is down or being re-established, together
 * with the time the link went down. Both values are re-read from the status service once at
 * construction and again on every StatusChanged event.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Banners
{
    public class CadDisconnectedBannerViewModel : BaseLoggingViewModel, ICadDisconnectedBannerViewModel
    {
        private readonly ICadStatusService _statusService;
        private bool _isVisible;
        private DateTimeOffset? _disconnectedAt;

        public CadDisconnectedBannerViewModel(
            ILogger<CadDisconnectedBannerViewModel> logger,
            IUiContext uiContext,
            ICadStatusService statusService) : base(logger, uiContext)
        {
            this._statusService = statusService;

            _statusService.StatusChanged += StatusServiceOnStatusChanged;
            // Reads the state once at the start, so the banner matches the current status before
            // any event arrives.
            UpdateState();
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            private set { SetProperty(ref _isVisible, value); }
        }

        public DateTimeOffset? DisconnectedAt
        {
            get { return _disconnectedAt; }
            private set { SetProperty(ref _disconnectedAt, value); }
        }

        private void StatusServiceOnStatusChanged(object? sender, EventArgs e)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            var status = _statusService.Status;
            // Reconnecting and Disconnected both count as down; every other status hides the
            // banner.
            this.IsVisible = status is CadStatus.Reconnecting or CadStatus.Disconnected;
            // Copied as-is whatever the status; the banner never clears it on its own.
            this.DisconnectedAt = _statusService.DisconnectedAt;
        }
    }
}
