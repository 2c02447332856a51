/*
 * Keeps a form's pending history entries in one list and tracks which of them have been sent. The
 * record methods wrap each event in a WrappedStatusChangeHistory and append it. LoadFromSaved and
 * ToSaved move the list to and from storage. RecordSent removes the entries that went out, using
 * wrapper equality on Id and Type. Revert restores an earlier list, then drops anything sent since
 * TrackSentHistoryFromRevertValue was called, so it needs tracking switched on first and not yet
 * stopped.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.History
{
    public class FormRecentHistory : IFormRecentHistory
    {
        private readonly IFormContext _formContext;
        /// <summary>
        /// True only between TrackSentHistoryFromRevertValue and
        /// StopTrackingSentHistoryFromRevertValue; while true, RecordSent also copies sent entries
        /// into the tracked list.
        /// </summary>
        private bool _trackRevertValue;
        /// <summary>
        /// Entries not yet sent, in recording order; removals match by Id and Type, not by
        /// reference.
        /// </summary>
        private readonly List<WrappedStatusChangeHistory> _unsentHistory = new List<WrappedStatusChangeHistory>();
        /// <summary>
        /// Null outside the tracking window; Revert reads it, so it must be set before Revert runs.
        /// </summary>
        private List<WrappedStatusChangeHistory> _sentHistoryFromRevertValue;

        public FormRecentHistory(IFormContext formContext)
        {
            _formContext = formContext;
        }

        public void RecordStatusChange(RecentStatusChangeHistoryAction action, RecentStatusChangeHistoryNewState newState, DateTimeOffset timestamp)
        {
            // The user is read from the form metadata at recording time, and the wrapper gives the
            // entry a fresh GUID Id.
            var historyItem = new WrappedStatusChangeHistory(new RecentStatusChangeHistory
            {
                Action = action,
                NewState = newState,
                Timestamp = timestamp,
                User = _formContext.FormMetadataProvider.GetUser().Username
            });
            _unsentHistory.Add(historyItem);
        }

        public void RecordVictimReceiptIssued(FormV3 formDto, IEntityData entityData, string receiptId, DateTimeOffset timestamp, IVictimReceiptData victimReceiptData)
        {
            // ToVictimReceiptEntityType throws for anything but a person or organization, so an
            // unsupported entity adds nothing; the receipt Id becomes the wrapper Id.
            var historyItem = new WrappedStatusChangeHistory(new VictimReceipt
            {
                Id = receiptId,
                Timestamp = timestamp,
                EntityId = entityData.ItemId,
                EntityType = ToVictimReceiptEntityType(entityData.MasterEntity),
                Email = victimReceiptData.Email,
                PhoneNumber = victimReceiptData.Telephone,
                UseEmail = victimReceiptData.UseEmail,
                UseWebPortal = victimReceiptData.UseWebPortal,
                Data = formDto.Data
            });
            _unsentHistory.Add(historyItem);
        }

        public void RecordWorkflowRequest(WorkflowUpdateRequestProperties properties)
        {
            // Only add on the last recorded Workflow Request
            _unsentHistory.RemoveAll(x => x.WorkflowRequest != null);

            // Each wrapper gets a new GUID, so the earlier request has to be removed by the
            // predicate above rather than by equality.
            var historyItem = new WrappedStatusChangeHistory(new WorkflowRequest
            {
                Action = WorkflowRequestAction.Updated,
                SubmissionProperties = properties
            });
            _unsentHistory.Add(historyItem);
        }

        public void RecordEntityCopy(IEntityData entityData)
        {
            if (!entityData.IsRmsData) // The only CopyFrom data we need is from entities that can be modified when they're not locked. Currently, that's just P/V/O.
                return;

            // Null means the master entity is not one of the four copyable kinds, and nothing is
            // recorded.
            var type = ToCopyFromRmsEntityEntityType(entityData.MasterEntity);

            if (!type.HasValue)
                return;

            // The wrapper Id is the entity Id, so copying the same entity twice adds two equal
            // entries; List.Remove in RecordSent removes one per matching sent item.
            var historyItem = new WrappedStatusChangeHistory(new CopyFromRMSEntityV3
            {
                Id = entityData.Id,
                EntityType = type.Value
            });
            _unsentHistory.Add(historyItem);
        }

        public void RecordFormCopy(IFormSourceData sourceInfo)
        {
            // The document Id doubles as the wrapper Id; IsLocal picks Local, otherwise NIMS.
            var historyItem = new WrappedStatusChangeHistory(new CopyFromDocumentV3
            {
                DocumentId = sourceInfo.DocumentId,
                Source = sourceInfo.IsLocal ? CopyFromDocumentV3Source.Local : CopyFromDocumentV3Source.NIMS,
                CcRmsName = sourceInfo.FormInfo.CcRmsName
            });
            _unsentHistory.Add(historyItem);
        }

        private static CopyFromRMSEntityV3EntityType? ToCopyFromRmsEntityEntityType(MasterEntity masterEntity)
        {
            switch (masterEntity)
            {
                case MasterEntity.Person:
                    return CopyFromRMSEntityV3EntityType.person;
                case MasterEntity.Property:
                    return CopyFromRMSEntityV3EntityType.property;
                case MasterEntity.Organization:
                    return CopyFromRMSEntityV3EntityType.organization;
                case MasterEntity.Vehicle:
                    return CopyFromRMSEntityV3EntityType.vehicle;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike the copy mapping, this one throws instead of returning null, because a receipt
        /// needs a person or organization.
        /// </summary>
        private static VictimReceiptEntityType ToVictimReceiptEntityType(MasterEntity masterEntity)
        {
            switch (masterEntity)
            {
                case MasterEntity.Person:
                    return VictimReceiptEntityType.person;
                case MasterEntity.Organization:
                    return VictimReceiptEntityType.organization;
                default:
                    throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null);
            }
        }

        /// <summary>
        /// A null saved list leaves the history empty rather than failing.
        /// </summary>
        public void LoadFromSaved(List<WrappedStatusChangeHistory> savedHistory)
        {
            _unsentHistory.Clear();
            if (savedHistory != null)
            {
                _unsentHistory.AddRange(savedHistory);
            }
        }

        public List<WrappedStatusChangeHistory> ToSaved()
        {
            // Returns a new list, so later changes to the internal list don't alter what the
            // caller saves; the entries themselves are shared.
            return _unsentHistory.ToList();
        }

        public void RecordSent(List<WrappedStatusChangeHistory> sentHistory)
        {
            // Sent entries not present in the pending list are ignored by Remove.
            sentHistory.ForEach(s => _unsentHistory.Remove(s));

            if (_trackRevertValue)
                _sentHistoryFromRevertValue.AddRange(sentHistory);
        }

        public void TrackSentHistoryFromRevertValue()
        {
            _trackRevertValue = true;
            // Each call starts a fresh tracked list, discarding anything tracked before.
            _sentHistoryFromRevertValue = new List<WrappedStatusChangeHistory>();
        }

        /// <summary>
        /// Example: tracking starts, the saved value is [A, B], then A is sent; Revert([A, B])
        /// leaves [B], so a sent entry never comes back as pending.
        /// </summary>
        public void Revert(List<WrappedStatusChangeHistory> revertValueIdWrappedUnsentHistory)
        {
            _unsentHistory.Clear();
            if (revertValueIdWrappedUnsentHistory != null)
                _unsentHistory.AddRange(revertValueIdWrappedUnsentHistory);

            _sentHistoryFromRevertValue.ForEach(s => _unsentHistory.Remove(s));
        }

        public void StopTrackingSentHistoryFromRevertValue()
        {
            _trackRevertValue = false;
            _sentHistoryFromRevertValue = null;
        }
    }
}
