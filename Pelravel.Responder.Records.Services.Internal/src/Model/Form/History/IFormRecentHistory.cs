/*
 * Keeps a form's recent history as a list of WrappedStatusChangeHistory. Entries are recorded for
 * entity copies, form copies, status changes, issued victim receipts and sent history. The list
 * can be loaded from and converted back to its saved form.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.History
{
    public interface IFormRecentHistory
    {
        void RecordEntityCopy(IEntityData entityData);
        void RecordFormCopy(IFormCopyInfo copyInfo);
        void RecordStatusChange(RecentStatusChangeHistoryAction action, RecentStatusChangeHistoryNewState newState, DateTimeOffset timestamp);
        void RecordVictimReceiptIssued(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form formDto, IEntityData entityData, string receiptId, DateTimeOffset timestamp, IVictimReceiptData victimReceiptData);
        void LoadFromSaved(List<WrappedStatusChangeHistory> savedHistory);
        void RecordSent(List<WrappedStatusChangeHistory> sentHistory);
        List<WrappedStatusChangeHistory> ToSaved();

        /// <summary>
        /// Tracking, Revert and stopping tracking form one group around a revert value, and Revert
        /// takes a list of wrapped history entries.
        /// </summary>
        void TrackSentHistoryFromRevertValue();
        void Revert(List<WrappedStatusChangeHistory> revertValueIdWrappedUnsentHistory);
        void StopTrackingSentHistoryFromRevertValue();
    }
}
