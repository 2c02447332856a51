/*
 * Decides when the offline banner is visible, using the shared comms state, the CAD status and a
 * timer. Every comms state change goes through UpdateState. Leaving Disconnected hides the banner
 * and stops the timer. Entering Disconnected either shows it at once or schedules the timer for the
 * rest of a one-minute wait counted from DisconnectedAt. The timer callback is dispatched to the UI
 * thread and ends in UpdateVisibility, which checks the state again and stops the timer.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Threading;

namespace Pelravel.Responder.App.ViewModels.Global.Banners;

public class OfflineBannerViewModel : BaseLoggingViewModel, IOfflineBannerViewModel
{
    private const int VisibleMilliseconds = 60_000;
    private readonly ITimeProvider _timeProvider;
    private readonly ICadStatusService _statusService;
    private readonly ITimer _timer;
    private bool _isVisible;

    public OfflineBannerViewModel(ILogger<OfflineBannerViewModel> logger,
        IUiContext uiContext,
        ICommsStateViewModel commsState,
        ITimeProvider timeProvider,
        ICadStatusService statusService) : base(logger, uiContext)
    {
        _timeProvider = timeProvider;
        CommsState = commsState;
        _timer = _timeProvider.CreateTimer(TimerOnElapsed);
        _statusService = statusService;

        CommsState.StateChanged += CommsStateOnStateChanged;

        // Applies the state already present at construction, since no change event has been raised
        // yet.
        UpdateState();
    }

    public ICommsStateViewModel CommsState { get; }

    public bool IsVisible
    {
        get => _isVisible;
        private set => SetProperty(ref _isVisible, value);
    }

    private void StartTimerOrUpdateVisibility()
    {
        var timeUntilBannerVisibility = CalculateTimeUntilBannerVisibility();
        if (timeUntilBannerVisibility > TimeSpan.Zero)
        {
            _timer?.SchedulePeriodically(timeUntilBannerVisibility);
        }
        else
        {
            UpdateVisibility();
        }
    }

    private void StopTimer()
    {
        _timer?.Stop();
    }

    private TimeSpan CalculateTimeUntilBannerVisibility()
    {
        // While the CAD status is Connected or Reconnecting there is no wait, so the banner shows
        // as soon as the state is Disconnected.
        if (_statusService.Status is CadStatus.Connected or CadStatus.Reconnecting)
        {
            return TimeSpan.Zero;
        }

        var timeDisconnectedFor = CalculateTimeDisconnectedFor();
        var visibleTimeSpan = TimeSpan.FromMilliseconds(VisibleMilliseconds);
        // Gives the remaining wait. For example, a disconnect 20 seconds ago gives 60 - 20 = 40
        // seconds, while one 75 seconds ago gives zero and an immediate show.
        return visibleTimeSpan > timeDisconnectedFor
            ? visibleTimeSpan - timeDisconnectedFor
            : TimeSpan.Zero;
    }

    private TimeSpan CalculateTimeDisconnectedFor()
    {
        var disconnectedAt = CommsState.DisconnectedAt;
        // A missing disconnect time counts as zero elapsed, which gives the full 60 second wait.
        return disconnectedAt == null ? TimeSpan.Zero : _timeProvider.GetLocalNow() - disconnectedAt.Value;
    }

    private void TimerOnElapsed(object state)
    {
        _ = _uiContext.DispatchService.InvokeAsync(UpdateVisibility);
    }

    private void CommsStateOnStateChanged(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        if (CommsState.State == global::Pelravel.Responder.Infrastructure.ViewModels.Comms.CommsState.Disconnected)
        {
            StartTimerOrUpdateVisibility();
        }
        else
        {
            IsVisible = false;
            StopTimer();
        }
    }

    private void UpdateVisibility()
    {
        // Re-checks the state, which may have changed while the timer was pending. Stopping the
        // timer here makes the periodic schedule fire only once.
        IsVisible = CommsState.State == global::Pelravel.Responder.Infrastructure.ViewModels.Comms.CommsState.Disconnected;
        StopTimer();
    }
}
