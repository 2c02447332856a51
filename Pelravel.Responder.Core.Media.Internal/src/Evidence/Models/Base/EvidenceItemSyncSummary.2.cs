/*
 * Derives a sync status for one evidence item and recomputes it whenever the item's State or its
 * upload monitor changes. Construction subscribes to both events and calculates once, and Dispose
 * removes both subscriptions. The static calculators are pure mappings from state, stage and
 * monitor status.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Upload;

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

        /// <summary>
        /// Reads State, Stage and Status at call time and hands the computation to the base class
        /// as a delegate.
        /// </summary>
        public void CalculateAndUpdateSyncStatus() => base.CalculateAndUpdateSyncStatus(() =>
            CalculateSyncStatus(_evidenceItem.State, _evidenceItem.UploadMonitor.Stage,
                _evidenceItem.UploadMonitor.Status));

        /// <summary>
        /// Only UploadingContent consults the upload monitor; every other state, Capturing
        /// included, maps to InSync.
        /// </summary>
        public static SyncStatus CalculateSyncStatus(EvidenceState state,
            EvidenceUploadStage evidenceUploadStage,
            CurrentStatus monitorStatus) => state switch
        {
            EvidenceState.UploadingContent => CalculateUploadSyncStatus(evidenceUploadStage, monitorStatus),
            _ => SyncStatus.InSync,
        };

        /// <summary>
        /// A user pause outranks the stage: Transferring with PausedByUser gives
        /// UploadPausedByUser, while Transferring with any other status gives Uploading. A stage
        /// outside the five listed throws.
        /// </summary>
        public static SyncStatus CalculateUploadSyncStatus(
            EvidenceUploadStage evidenceUploadStage, CurrentStatus monitorStatus) =>
            monitorStatus == CurrentStatus.PausedByUser ? SyncStatus.UploadPausedByUser :
            evidenceUploadStage switch
            {
                EvidenceUploadStage.ValidationNeeded => SyncStatus.ValidationRequired,
                EvidenceUploadStage.Validation => SyncStatus.Uploading,
                EvidenceUploadStage.Transferring => SyncStatus.Uploading,
                EvidenceUploadStage.Processing => SyncStatus.Uploading,
                EvidenceUploadStage.Complete => SyncStatus.InSync,
                _ => throw new ArgumentOutOfRangeException()
            };

        /// <summary>
        /// Unsubscribes both handlers so the item and its monitor no longer drive this summary.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _evidenceItem.StateChanged -= EvidenceItemOnStateChanged;
            _evidenceItem.UploadMonitor.StateChanged -= UploadMonitorStateChanged;
        }
    }
}
