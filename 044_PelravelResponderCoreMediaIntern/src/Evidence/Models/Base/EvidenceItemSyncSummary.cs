/*
 * Derives an evidence item's upload sync status from its lifecycle state and its upload monitor,
 * and recomputes it whenever either one raises StateChanged. The base summary owns the shared lock
 * and the item id, and calls the Unsafe overrides to get the upload and download values. Download
 * status is always not applicable here. The constructor subscribes to both events and Dispose
 * unsubscribes, so Dispose must be called to detach the summary from the item.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;
using System;
using System.Runtime.InteropServices;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class EvidenceItemSyncSummary : SyncStatusSummary
    {
        private readonly IEvidenceItem _evidenceItem;

        public EvidenceItemSyncSummary(IEvidenceItem evidenceItem, object lockObj) : base(lockObj, evidenceItem.Id)
        {
            _evidenceItem = evidenceItem;
            _evidenceItem.StateChanged += EvidenceItemOnStateChanged;
            _evidenceItem.UploadMonitor.StateChanged += UploadMonitorStateChanged;

            // Computes the status once at construction, so the summary is correct before either
            // event ever fires.
            CalculateAndUpdateSyncStatus();
        }

        private void UploadMonitorStateChanged(object sender, EventArgs e)
        {
            CalculateAndUpdateSyncStatus();
        }

        private void EvidenceItemOnStateChanged(object sender, EventArgs e)
        {
            CalculateAndUpdateSyncStatus();
        }

        protected override SyncStatus CalculateUploadSyncStatusUnsafe()
        {
            EvidenceState state = _evidenceItem.State;
            EvidenceUploadStage stage = _evidenceItem.UploadMonitor.Stage;
            CurrentStatus status = _evidenceItem.UploadMonitor.Status;

            // Only an item waiting for upload after validation can be syncing; every other state
            // returns early, whatever the monitor reports.
            if (state != EvidenceState.ValidatedWaitingUpload)
            {
                return SyncStatus.NotRequiredOrNonApplicable;
            }

            return CalculateUploadSyncStatus(stage, status);
        }

        public static SyncStatus CalculateUploadSyncStatus(EvidenceUploadStage evidenceUploadStage, CurrentStatus monitorStatus)
        {
            // An active monitor takes priority over the stage: for example, stage Queued with
            // status InProgress yields Uploading, not NotSyncing.
            if (monitorStatus == CurrentStatus.InProgress)
            {
                return SyncStatus.Uploading;
            }

            // When the monitor is not running, the stage shows how far the upload got. Queued
            // means it has not started (NotSyncing). Any mid-transfer stage means it stopped part
            // way (UploadPaused). Any other stage maps to NotRequiredOrNonApplicable.
            return evidenceUploadStage switch
            {
                EvidenceUploadStage.Queued => SyncStatus.NotSyncing,
                EvidenceUploadStage.UploadingContent => SyncStatus.UploadPaused,
                EvidenceUploadStage.GettingBlockIds => SyncStatus.UploadPaused,
                EvidenceUploadStage.CommittingBlocks => SyncStatus.UploadPaused,
                _ => SyncStatus.NotRequiredOrNonApplicable
            };
        }

        protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
        {
            return SyncStatus.NotRequiredOrNonApplicable;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes both handlers so the item and its monitor stop calling into a disposed
            // summary.
            _evidenceItem.StateChanged -= EvidenceItemOnStateChanged;
            _evidenceItem.UploadMonitor.StateChanged -= UploadMonitorStateChanged;
        }
    }
}
