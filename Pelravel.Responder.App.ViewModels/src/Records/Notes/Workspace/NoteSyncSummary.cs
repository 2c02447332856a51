/*
 * Shows one note's sync state. SyncIndicator mirrors the status from the note's NoteSyncSummary,
 * and SyncText describes that status together with the note's total count of active evidence
 * items. Initialize subscribes to active-count changes, registers as a sync status listener and
 * computes the first values. Both kinds of notice dispatch UpdateSyncStatus onto the UI thread,
 * and Destroy removes both subscriptions.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;

public class NoteSyncSummary : BaseLoggingViewModel, IParameterizedViewModel<INote>, ISyncStatusSummaryListener,
    IDestructible
{
    private INote _note;
    private SyncStatus _syncIndicator;
    private string _syncText;

    public NoteSyncSummary(ILogger<NoteSyncSummary> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    public void Initialize(INote model)
    {
        _note = model;
        _note.EvidenceItems.ActiveCountChanged += ItemsOnActiveCountChanged;
        _note.NoteSyncSummary.RegisterForStateChange(this);
        UpdateSyncStatus();
    }

    /// <summary>
    /// Set only from UpdateSyncStatus. A real change is logged and raises the two flags derived
    /// from it.
    /// </summary>
    public SyncStatus SyncIndicator
    {
        get => _syncIndicator;
        private set
        {
            if (SetPropertyAndLog(ref _syncIndicator, value))
            {
                RaisePropertyChanged(nameof(IsSynced));
                RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
            }
        }
    }

    public string SyncText
    {
        get => _syncText;
        private set => SetProperty(ref _syncText, value);
    }

    /// <summary>
    /// The two flags are always opposites: the indicator is visible whenever the status is anything
    /// but Syncd.
    /// </summary>
    public bool IsSynced => SyncIndicator == SyncStatus.Synced;
    public bool IsSyncIndicatorVisible => SyncIndicator != SyncStatus.Synced;

    private void ItemsOnActiveCountChanged(object? sender, EventArgs e)
    {
        DispatchUpdateSyncStatus();
    }

    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        DispatchUpdateSyncStatus();
    }

    private void DispatchUpdateSyncStatus()
    {
        _ = _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
    }

    private void UpdateSyncStatus()
    {
        // The indicator is set before the text because UpdateSyncText reads it. The text is
        // rebuilt even when the status is unchanged, since the active count can change on its own.
        SyncIndicator = _note.NoteSyncSummary.SyncStatus;
        UpdateSyncText();
    }

    private void UpdateSyncText()
    {
        SyncText = SyncIndicator.ToSyncStatusText(_note.EvidenceItems.TotalActiveCount);
    }

    public void Destroy()
    {
        _note.EvidenceItems.ActiveCountChanged -= ItemsOnActiveCountChanged;
        _note.NoteSyncSummary.UnRegisterForStateChange(this);
    }
}
