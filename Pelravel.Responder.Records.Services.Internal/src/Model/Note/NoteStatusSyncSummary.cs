/*
 * Derives one sync status for a note from its send and receive statuses and tells listeners when
 * it changes. The note's lock is passed to the base summary. RefreshStatus recalculates and, only
 * when the base update reports true, defers the listener call with the context's
 * RunActionPostUpdate. Initialise recalculates through the base class's
 * CalculateAndUpdateSyncStatus.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.ViewModel;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteStatusSyncSummary : SyncStatusSummary
    {
        private readonly INoteInternal _noteInternal;

        public NoteStatusSyncSummary(INoteInternal noteInternal)
            : base(noteInternal.Lock, Guid.NewGuid().ToString())
        {
            _noteInternal = noteInternal;
            RefreshStatusUnsafe();
        }

        public void Initialise()
        {
            CalculateAndUpdateSyncStatus(CalculateSyncStatus);
        }

        public void RefreshStatus(INoteUpdateContext context)
        {
            if (RefreshStatusUnsafe())
            {
                // The listener call is queued on the context instead of run here, so it happens
                // after the note update.
                context.RunActionPostUpdate(InformListenersStateChange);
            }
        }

        private bool RefreshStatusUnsafe()
        {
            SyncStatus calculated = CalculateSyncStatus();
            return UpdateSyncStatusUnsafe(calculated);
        }

        private SyncStatus CalculateSyncStatus()
        {
            SendStatus sendStatus = _noteInternal.SendStatus;
            ReceiveStatus receiveStatus = _noteInternal.ReceiveStatus;

            // Checks run in priority order, and the first match wins. For example, a Failed send
            // while the note is Receiving yields Sending, not Failure.
            if (sendStatus == SendStatus.Sending || receiveStatus == ReceiveStatus.Receiving)
            {
                return SyncStatus.Sending;
            }

            if (sendStatus == SendStatus.AwaitingLocationFix || sendStatus == SendStatus.Pending)
            {
                return SyncStatus.Pending;
            }

            // Both send-side failure states and a failed receive count as Failure.
            if (sendStatus == SendStatus.Failed || sendStatus == SendStatus.Failing || sendStatus == SendStatus.FailedPermanently || receiveStatus == ReceiveStatus.Failed)
            {
                return SyncStatus.Failure;
            }

            return SyncStatus.Idle;
        }
    }
}
