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

            // Only an item that requires upload can be syncing; every other state returns early,
            // whatever the monitor reports.
            if (state != EvidenceState.RequiresUpload)
            {
                return SyncStatus.Synced;
            }

            return CalculateUploadSyncStatus(stage, status);
        }

        public static SyncStatus CalculateUploadSyncStatus(EvidenceUploadStage evidenceUploadStage, CurrentStatus monitorStatus)
        {
            // An active monitor takes priority over the stage: for example, stage New with
            // status Active yields Syncing, not Pending.
            if (monitorStatus == CurrentStatus.Active)
            {
                return SyncStatus.Syncing;
            }

            // When the monitor is not running, the stage shows how far the upload got. New means
            // it has not started, and any later stage short of Complete means it stopped part way;
            // both are Pending. Complete maps to Synced.
            return evidenceUploadStage switch
            {
                EvidenceUploadStage.New => SyncStatus.Pending,
                EvidenceUploadStage.Uploading => SyncStatus.Pending,
                EvidenceUploadStage.Preparing => SyncStatus.Pending,
                EvidenceUploadStage.AwaitingValidation => SyncStatus.Pending,
                _ => SyncStatus.Synced
            };
        }

        protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
        {
            return SyncStatus.Synced;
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
