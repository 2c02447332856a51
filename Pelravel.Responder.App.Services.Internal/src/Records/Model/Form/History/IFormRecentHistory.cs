/*
 * Records recent events on a form: entity and form copies, status changes, victim receipts and
 * workflow requests. The history moves as a List of WrappedStatusChangeHistory when it is loaded
 * from or written to a save, when what was sent is recorded, and when reverting. Tracking of sent
 * history from the revert value is started and stopped around those steps.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.History
{
    public interface IFormRecentHistory
    {
        void RecordEntityCopy(IEntityData entityData);
        void RecordFormCopy(IFormSourceData sourceInfo);
        /// <summary>
        /// The timestamp is supplied by the caller rather than read from a clock.
        /// </summary>
        void RecordStatusChange(RecentStatusChangeHistoryAction action, RecentStatusChangeHistoryNewState newState, DateTimeOffset timestamp);
        void RecordVictimReceiptIssued(FormV3 formDto, IEntityData entityData, string receiptId, DateTimeOffset timestamp, IVictimReceiptData victimReceiptData);
        void RecordWorkflowRequest(WorkflowUpdateRequestProperties properties);
        void LoadFromSaved(List<WrappedStatusChangeHistory> savedHistory);
        List<WrappedStatusChangeHistory> ToSaved();
        void RecordSent(List<WrappedStatusChangeHistory> sentHistory);
        void TrackSentHistoryFromRevertValue();
        void Revert(List<WrappedStatusChangeHistory> revertValueIdWrappedUnsentHistory);
        void StopTrackingSentHistoryFromRevertValue();
    }
}
