/*
 * Derives one overall sync state for a form from its receive status and send status, and keeps it
 * in the base summary. The base summary shares the form's lock and gets a fresh random GUID string
 * as its identifier. The state is computed once at construction without notifying anyone. After
 * that it is recomputed each time CalculateAndUpdateSyncStatus runs inside a form update.
 * Listeners are informed only after that update finishes.
 */
using System;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Internal.Generated;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form
{
    public class FormSyncStatus : SyncStatusSummary
    {
        private readonly IForm _form;

        /// <summary>
        /// The cast exposes the form's root-node Lock, so the summary synchronises on the same
        /// object as the form itself.
        /// </summary>
        public FormSyncStatus(Form form) : base(((Core.DataModel.Services.Base.Structure.BaseRootNode<Core.DataModel.Services.Base.Form.Section.IInternalSection,
            Core.DataModel.Services.Form.Section.ISection>) form).Lock, Guid.NewGuid().ToString())
        {
            _form = form;
            InitialiseStatus();
        }

        private void InitialiseStatus()
        {
            var syncStatus = CalculateSyncStatus(_form.ReceiveStatus, _form.SendStatus);
            // No listener notification is made here, because nothing can have subscribed while the
            // constructor is still running.
            UpdateSyncStatusUnsafe(syncStatus);
        }

        public void CalculateAndUpdateSyncStatus(Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context)
        {
            var syncStatus = CalculateSyncStatus(_form.ReceiveStatus, _form.SendStatus);
            // Listeners are only scheduled when the update call reports true, and they run after
            // the surrounding form update completes rather than mid-update.
            if (UpdateSyncStatusUnsafe(syncStatus))
            {
                context.RunActionPostUpdate(InformListenersStateChange);
            }
        }

        /// <summary>
        /// The checks are ordered by priority, and the first match wins. For example, ReceiveFailed
        /// together with Sending gives Syncing, and Conflicted gives Error before pending is
        /// considered.
        /// </summary>
        private SyncStatus CalculateSyncStatus(ReceiveStatus receiveStatus, SendStatus sendStatus)
        {
            if (IsSyncing(receiveStatus, sendStatus))
            {
                return SyncStatus.Syncing;
            }

            if (IsInSyncError(receiveStatus, sendStatus))
            {
                return SyncStatus.Error;
            }

            if (IsConflicted(sendStatus))
            {
                return SyncStatus.Error;
            }

            if (IsPendingSync(sendStatus))
            {
                return SyncStatus.Pending;
            }

            return SyncStatus.Ok;
        }

        public static bool IsSyncing(ReceiveStatus receiveStatus, SendStatus sendStatus)
        {
            return receiveStatus == ReceiveStatus.Receiving || sendStatus == SendStatus.Sending;
        }

        public static bool IsInSyncError(ReceiveStatus receiveStatus, SendStatus sendStatus)
        {
            return receiveStatus == ReceiveStatus.ReceiveFailed ||
                   sendStatus == SendStatus.SendFailed ||
                   sendStatus == SendStatus.SendFailedValidation;
        }

        public static bool IsConflicted(SendStatus sendStatus)
        {
            return sendStatus == SendStatus.Conflicted;
        }

        public static bool IsPendingSync(SendStatus sendStatus)
        {
            // SendCompleted is grouped with SendNotAttempted here, so either send status yields
            // Pending when nothing higher-priority applies.
            return sendStatus == SendStatus.SendNotAttempted ||
                   sendStatus == SendStatus.SendCompleted;
        }
    }
}
