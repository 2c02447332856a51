using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Banners;

/// <inheritdoc cref="IOfflineBannerViewModel"/>
public class OfflineBannerViewModel : LoggingBaseViewModel, IOfflineBannerViewModel
{
    private readonly IUiContext _uiContext;
    private readonly ITimeProvider _timeProvider;
    private readonly ITimer _timer;
    private bool _isVisible;
    
    private const int VisibleMilliseconds = 60 * 1000; // 60 seconds  
    
    /// <summary>
    /// Constructs a new OfflineBannerViewModel.
    /// </summary>
    /// <param name="logger">The logger this view model should use.</param>
    /// <param name="uiContext">The UI context.</param>
    /// <param name="commsState">The browser comms state view reference for this view.</param>
    /// <param name="timeProvider">The time provider to use (using TimeProvider here to allow unit testing for delayed show logic)</param>
    public OfflineBannerViewModel(ILogger<OfflineBannerViewModel> logger, IUiContext uiContext, ICommsStateViewModel commsState, ITimeProvider timeProvider) : base(logger)
    {
        _uiContext = uiContext;
        _timeProvider = timeProvider;
        CommsState = commsState;
        _timer = _timeProvider.CreateTimer(TimerOnElapsed);
        CommsState.StateChanged += CommsStateOnStateChanged;
        UpdateState();
    }

    /// <inheritdoc />
    public ICommsStateViewModel CommsState { get;  }

    /// <inheritdoc />
    public bool IsVisible
    {
        get => _isVisible;
        private set => SetProperty(ref _isVisible, value);
    }

    // Creates or starts a timer to determine when the banner should appear.
    private void StartTimerOrUpdateVisibility()
    {
        var timeUntilBannerVisibility = CalculateTimeUntilBannerVisibility();
        if(timeUntilBannerVisibility > TimeSpan.Zero)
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
        var totalMillisecondsDisconnected = CalculateTimeDisconnectedFor();
        var msTimeoutValue = TimeSpan.FromMilliseconds(VisibleMilliseconds);
        return msTimeoutValue > totalMillisecondsDisconnected ?
            msTimeoutValue - totalMillisecondsDisconnected :
            TimeSpan.Zero;
    }

    private TimeSpan CalculateTimeDisconnectedFor()
    {
        var disconnectedAt = CommsState.DisconnectedAt;
        return disconnectedAt == null ? TimeSpan.Zero : _timeProvider.GetLocalNow() - disconnectedAt.Value;
    }

    private void TimerOnElapsed(object? state)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateVisibility);
    }

    private void CommsStateOnStateChanged(object? sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        if (CommsState.State == Pelravel.Responder.Infrastructure.ViewModels.Comms.CommsState.Disconnected)
        {
            StartTimerOrUpdateVisibility();
        }
        else
        {
            //banner is hidden as soon as connected or authentication state occurs
            IsVisible = false;
            StopTimer();
        }
    }

    private void UpdateVisibility()
    {
        IsVisible = CommsState.State == Pelravel.Responder.Infrastructure.ViewModels.Comms.CommsState.Disconnected;
        StopTimer();
    }
}
