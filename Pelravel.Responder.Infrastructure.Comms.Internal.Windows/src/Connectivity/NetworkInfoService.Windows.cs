/*
 * Keeps the latest internet connection snapshot and raises ConnectionChanged when it differs from
 * the previous one. Two sources trigger an update: the Windows NetworkStatusChanged event,
 * subscribed in the constructor, and a timer created in StartupAsync. Both paths call
 * UpdateNetworkInfo, which wraps the current profile in a NetworkConnectionInfo and assigns it
 * through the CurrentConnection setter. Until the first update succeeds, the service reports a
 * disconnected snapshot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Networking.Connectivity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Windows.Connectivity;

public class NetworkInfoService : INetworkInfoService, IStartupAware, IDisposable {
    /// <summary>
    /// Replaced as a whole and never changed in place. Reads and writes happen under _lock, because
    /// the timer and the network event can update it from different threads.
    /// </summary>
    private INetworkConnectionInfo _currentConnection;
    private readonly ILogger<NetworkInfoService> _logger;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Stays null until StartupAsync runs, which is why Dispose uses a null-conditional call.
    /// </summary>
    private ITimer _timer = null!;
    private readonly TimeSpan _pollInterval;
    private readonly object _lock;
    
    public event EventHandler? ConnectionChanged;

    public NetworkInfoService(
        ILogger<NetworkInfoService> logger,
        ITimeProvider timeProvider,
        IOptions<CommsStatusSettings> settingsOptions
    ) {
        _logger = logger;
        _timeProvider = timeProvider;
        _lock = new object();
        _currentConnection = new NetworkConnectionInfo(null);
        _pollInterval = settingsOptions.Value.NetworkPollInterval;

        // Subscribing here means updates can arrive before StartupAsync. UpdateNetworkInfo does
        // not need the timer, so they are handled normally.
        NetworkInformation.NetworkStatusChanged += NetworkInformationOnNetworkStatusChanged;
    }

    public INetworkConnectionInfo CurrentConnection { 
        get {
            lock (_lock) {
                return _currentConnection;    
            }
           
        } 
        // Compares by value, so a poll that returns the same link is ignored. For example, Wifi at
        // 3 bars followed by Wifi at 3 bars raises nothing, while a drop to 2 bars raises the
        // event.
        private set {
            bool raiseConnectionChanged = false;

            lock (_lock) {
                if (!Equals(_currentConnection, value)) {
                    _currentConnection = value;
                    raiseConnectionChanged = true;
                }
            }
            
            // The event is raised after the lock is released, so handlers can read
            // CurrentConnection without blocking a concurrent update.
            if (raiseConnectionChanged) {
                RaiseConnectionInfoUpdate();
            }
        } 
    }

    private void NetworkInformationOnNetworkStatusChanged(object? sender) {
        _logger.LogInformation("Network status changed");
        UpdateNetworkInfo();
    }

    public Task StartupAsync() {
        // Passes a zero due time and the configured poll interval as the period.
        _timer = _timeProvider.CreateTimer(OnTimerElapsed, null, TimeSpan.Zero, _pollInterval);
        return Task.CompletedTask;
    }

    private void OnTimerElapsed(object? state) {
        UpdateNetworkInfo();
    }

    private void UpdateNetworkInfo() {
        try {
            // A null result becomes a disconnected snapshot.
            var profile = NetworkInformation.GetInternetConnectionProfile();
            CurrentConnection = new NetworkConnectionInfo(profile);
        } catch (Exception e) {
            // Errors are logged and swallowed. The previous snapshot stays in place, and nothing
            // escapes the timer callback or the event handler.
            _logger.LogError(e, "Error retrieving connection profile");
        }
    }
    
    private void RaiseConnectionInfoUpdate() {
        _logger.LogInformation("Connection info updated");
        // Runs on whichever thread made the update, either the timer or the network event.
        ConnectionChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void Dispose() {
        _logger.LogInformation("Disposing NetworkInfoService");
        // Unsubscribes first, so later status events no longer reach this instance.
        NetworkInformation.NetworkStatusChanged -= NetworkInformationOnNetworkStatusChanged;
        _timer?.Dispose();
        _timer = null!;
        _logger.LogInformation("Disposed NetworkInfoService");
    }
}
