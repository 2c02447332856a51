/*
 * Keeps a sync indicator and a status text for one note. Initialize subscribes to the items'
 * ActiveCountChanged event, registers this object with the note's sync summary, and computes both
 * values once directly. Later notifications from either source go through the dispatch service
 * into UpdateSyncStatus, which copies the summary's status and rebuilds the text from that status
 * and the active item count. Destroy removes both registrations.
 */
using Microsoft.Extensions.Logging;
using Pelravel.AmpedResponder.Mobile.Core.ConfigurationService.Data;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Sync;
using System;

namespace Pelravel.Responder.Records.ViewModels.Notes.Workspace
{
    public class NoteSyncSummary : 
        LoggingBaseViewModel,
        IParameterizedViewModel<INote>,
        ISyncStatusSummaryListener,
        IDestructible
    {
        private readonly IUiContext _uiContext;
        private INote _note;

        public NoteSyncSummary(
            ILogger<NoteSyncSummary> logger,
            IUiContext uiContext) : base(logger)
        {
            _uiContext = uiContext;
        }

        public void Initialize(INote model)
        {
            _note = model;

            _note.Items.ActiveCountChanged += ItemsOnActiveCountChanged;
            // Registering this object makes the summary call OnSyncStatusChanged on every state
            // change.
            _note.NoteSyncSummary.RegisterForStateChange(this);

            // Called directly rather than dispatched, so the values are set before Initialize
            // returns.
            this.UpdateSyncStatus();
        }

        private SyncStatus _syncIndicator;
        public SyncStatus SyncIndicator
        {
            get => _syncIndicator;
            private set
            {
                // IsSynced and IsSyncIndicatorVisible derive from this value, so they are
                // re-raised only when it actually changes.
                if (SetPropertyAndLog(ref _syncIndicator, value))
                {
                    this.RaisePropertyChanged(nameof(this.IsSynced));
                    this.RaisePropertyChanged(nameof(this.IsSyncIndicatorVisible));
                }
            }
        }

        private string _syncText;
        public string SyncText
        {
            get => _syncText;
            private set => SetProperty(ref _syncText, value);
        }

        public bool IsSynced => this.SyncIndicator == SyncStatus.Synced;
        /// <summary>
        /// Always the opposite of IsSynced: the indicator is shown for any status other than
        /// Synced.
        /// </summary>
        public bool IsSyncIndicatorVisible => this.SyncIndicator != SyncStatus.Synced;

        private void ItemsOnActiveCountChanged(object sender, EventArgs e)
        {
            this.DispatchUpdateSyncStatus();
        }

        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            this.DispatchUpdateSyncStatus();
        }

        private void DispatchUpdateSyncStatus()
        {
            // Both notification sources funnel through here, so every update runs through the
            // dispatch service.
            _uiContext.DispatchService.InvokeAsync(UpdateSyncStatus);
        }

        private void UpdateSyncStatus()
        {
            this.SyncIndicator = _note.NoteSyncSummary.SyncStatus;

            // The text is built from SyncIndicator, so the indicator has to be assigned first.
            this.UpdateSyncText();
        }

        private void UpdateSyncText()
        {
            // Called even when the status did not change, because an ActiveCountChanged alone
            // changes the count shown in the text.
            this.SyncText = this.SyncIndicator.ToSyncStatusText(_note.Items.ActiveCount);
        }

        public void Destroy()
        {
            _note.Items.ActiveCountChanged -= ItemsOnActiveCountChanged;
            // Undoes both registrations from Initialize, so the note stops sending notifications
            // to this object.
            _note.NoteSyncSummary.UnRegisterForStateChange(this);
        }
    }
}
