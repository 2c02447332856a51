/*
 * Tracks one sync status aggregator and turns its state into a status, a status text and an
 * IsActive flag. Registration happens in the constructor and is undone only by Destroy. Aggregator
 * callbacks are passed to the dispatcher before Refresh runs, so bound properties change on the UI
 * side. SyncOptions.MonitoringMode decides which aggregator value is read, and subclasses extend
 * Refresh.
 */
using System;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;


namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public abstract class BaseSyncViewModel : BaseViewModel, ISyncStatusSummaryListener, IDestructible
{
    private SyncStatus _syncStatus;
    private string _sycStatusText;
    private bool _isActive;

    public event EventHandler IsActiveChanged;

    protected BaseSyncViewModel(ISyncStatusAggregator aggregator, IUiContext uiContext, SyncOptions syncOptions)
    {
        Aggregator = aggregator;
        UiContext = uiContext;
        SyncOptions = syncOptions;

        Aggregator.RegisterForStateChange(this);
    }

    public ISyncStatusAggregator Aggregator { get; }
    public IUiContext UiContext { get; }
    public SyncOptions SyncOptions { get; }

    public SyncStatus SyncStatus
    {
        get => _syncStatus;
        private set => SetProperty(ref _syncStatus, value);
    }

    public string SyncStatusText
    {
        get => _sycStatusText;
        private set => SetProperty(ref _sycStatusText, value);
    }

    /// <summary>
    /// True for every status except Synced; IsActiveChanged is raised only when the value
    /// actually flips, so listeners are not woken by repeated refreshes.
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        private set
        {
            if (SetProperty(ref _isActive, value))
            {
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        UiContext.DispatchService.InvokeAsync(Refresh);
    }

    /// <summary>
    /// The status is read first because both the text and IsActive are derived from it.
    /// </summary>
    protected virtual void Refresh()
    {
        SyncStatus = GetSyncStatusForMonitoringMode();
        SyncStatusText = GenerateStatusText(SyncStatus);
        IsActive = SyncStatus != SyncStatus.Synced;
    }

    private SyncStatus GetSyncStatusForMonitoringMode()
    {
        // A MonitoringMode outside the three handled values throws.
        return SyncOptions.MonitoringMode switch
        {
            MonitoringMode.Total => Aggregator.SyncStatus,
            MonitoringMode.Upload => Aggregator.UploadSyncStatus,
            MonitoringMode.Download => Aggregator.DownloadSyncStatus,
            _ => throw new ArgumentOutOfRangeException(),
        };
    }

    private string GenerateStatusText(SyncStatus syncStatus)
    {
        return SyncOptions.StatusTextFunc(syncStatus);
    }

    public virtual void Destroy()
    {
        Aggregator.UnRegisterForStateChange(this);
    }
}
