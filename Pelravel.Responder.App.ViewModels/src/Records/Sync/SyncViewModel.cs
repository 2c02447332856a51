/*
 * Drives one row of the sync summary, made of an icon, a count-based title and a completion flag.
 * It refreshes on two signals, the base class status callback and the aggregator's
 * ActiveCountChanged event, and both are passed to the dispatcher before Refresh runs. The
 * monitoring mode decides which count is read.
 */
using System;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public class SyncViewModel : BaseSyncViewModel
{
    private readonly string _labelSingular;
    private readonly string _labelPlural;

    private bool _isComplete;
    private string _title;
    private int _count;

    public SyncViewModel(string icon, string labelSingular, string labelPlural, ISyncStatusAggregator aggregator, IUiContext uiContext, SyncOptions syncOptions) : base(aggregator, uiContext, syncOptions)
    {
        _labelSingular = labelSingular;
        _labelPlural = labelPlural;
        Icon = icon;

        Aggregator.ActiveCountChanged += AggregatorOnActiveCountChanged;

        // Called after subscribing, so the row shows current values straight away.
        Refresh();
    }

    public string Icon { get; set; }

    public string Title
    {
        get => _title;
        private set => SetProperty(ref _title, value);
    }

    public bool IsComplete
    {
        get => _isComplete;
        private set => SetProperty(ref _isComplete, value);
    }

    public int ActiveCount
    {
        get => _count;
        private set => SetProperty(ref _count, value);
    }

    private void AggregatorOnActiveCountChanged(object sender, EventArgs e)
    {
        UiContext.DispatchService.InvokeAsync(Refresh);
    }

    protected sealed override void Refresh()
    {
        base.Refresh();

        ActiveCount = GetActiveCountForMonitoringMode();
        // Completion depends only on the count being zero, not on SyncStatus.
        IsComplete = ActiveCount == 0;
        Title = CreateTitle(ActiveCount);
    }

    private int GetActiveCountForMonitoringMode()
    {
        return SyncOptions.MonitoringMode switch
        {
            MonitoringMode.Total => Aggregator.TotalActiveCount,
            MonitoringMode.Upload => Aggregator.UploadActiveCount,
            MonitoringMode.Download => Aggregator.DownloadActiveCount,
            _ => throw new ArgumentOutOfRangeException(),
        };
    }

    private string CreateTitle(int count)
    {
        // Example: a count of 1 gives "1 " followed by the singular label, while 0 or 5 use the
        // plural label.
        var label = count == 1 ? _labelSingular : _labelPlural;
        return $"{count} {label}";
    }

    public override void Destroy()
    {
        // The count handler is removed here, after base.Destroy has unregistered the status
        // listener.
        base.Destroy();

        Aggregator.ActiveCountChanged -= AggregatorOnActiveCountChanged;
    }
}
