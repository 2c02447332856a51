/*
 * Queues history entries (status changes, issued victim receipts, copies from RMS entities and
 * copies from case documents) as wrapped items waiting to be sent. The pending list can be saved,
 * restored, and trimmed when entries are reported as sent. While revert tracking is on, every sent
 * batch is also remembered. Revert can then restore an earlier saved list yet leave out entries
 * already sent. Tracking must be started before Revert and is cleared by
 * StopTrackingSentHistoryFromRevertValue.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using IFormRecentHistory = Pelravel.Responder.Records.Services.Model.Form.History.IFormRecentHistory;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.History
{
    public class FormRecentHistory : IFormRecentHistory
    {
        private readonly IFormContext _formContext;
        
        /// <summary>
        /// Set only between TrackSentHistoryFromRevertValue and
        /// StopTrackingSentHistoryFromRevertValue.
        /// </summary>
        private bool _trackRevertValue;
        /// <summary>
        /// Null unless tracking has started. While tracking, each batch given to RecordSent is
        /// appended here.
        /// </summary>
        private List<WrappedStatusChangeHistory> _sentHistoryFromRevertValue;
        
        /// <summary>
        /// Entries not yet sent, in the order they were recorded or loaded.
        /// </summary>
        private readonly List<WrappedStatusChangeHistory> _unsentHistory = new List<WrappedStatusChangeHistory>();
        
        public FormRecentHistory(IFormContext formContext)
        {
            _formContext = formContext;
        }

        public void RecordStatusChange(RecentStatusChangeHistoryAction action, RecentStatusChangeHistoryNewState newState, DateTimeOffset timestamp)
        {
            // The username is read from the form context when the entry is recorded.
            var change = new RecentStatusChangeHistory
            {
                Action = action,
                NewState = newState,
                Timestamp = timestamp,
                User = _formContext.GetUser().Username,
            };

            var wrapped = new WrappedStatusChangeHistory(change);
            _unsentHistory.Add(wrapped);
        }
        
        public void RecordVictimReceiptIssued(Core.GatewayClients.Generated.Records.Form formDto, IEntityData entityData, string receiptId, DateTimeOffset timestamp, IVictimReceiptData victimReceiptData)
        {
            // Any master entity other than Person or Incident throws during mapping, before
            // anything is queued.
            var issuedVictimReceipt = new VictimReceipt
            {
                Id = receiptId,
                Timestamp = timestamp,
                EntityId = entityData.Id,
                EntityType = ToVictimReceiptEntityType(entityData.MasterEntity),
                Email = victimReceiptData.Email,
                PhoneNumber = victimReceiptData.Telephone,
                UseEmail = victimReceiptData.UseEmail,
                UseWebPortal = victimReceiptData.UseWebPortal,
                Data = formDto.Data,
            };
            
            var wrapped = new WrappedStatusChangeHistory(issuedVictimReceipt);
            _unsentHistory.Add(wrapped);
        }

        public void RecordEntityCopy(IEntityData entityData)
        {
            // Non-RMS data records nothing. Neither does a master entity that maps to null, such
            // as Other.
            if (entityData.IsRmsData)
            {
                // The `is { }` pattern matches only a non-null mapping and unwraps it.
                if (ToCopyFromRmsEntityEntityType(entityData.MasterEntity) is { } copyFromRmsEntityEntityType)
                {
                    var copyFrom = new CopyFromRMSEntity
                    {
                        Id = entityData.Id,
                        EntityType = copyFromRmsEntityEntityType,
                    };

                    var wrapped = new WrappedStatusChangeHistory(copyFrom);
                    _unsentHistory.Add(wrapped);
                }
            }
        }

        public void RecordFormCopy(IFormCopyInfo copyInfo)
        {
            // Only case forms are recorded. The source is Local or Cloud according to IsLocal.
            if (copyInfo.FormCategory == FormCategory.Case)
            {
                var copyFrom = new CopyFromDocument
                {
                    DocumentId = copyInfo.DocumentId,
                    FormCategory = CopyFromDocumentFormCategory.Case,
                    Source = copyInfo.IsLocal ? CopyFromDocumentSource.Local : CopyFromDocumentSource.Cloud,
                };

                var wrapped = new WrappedStatusChangeHistory(copyFrom);
                _unsentHistory.Add(wrapped);
            }
        }
        
        private CopyFromRMSEntityEntityType? ToCopyFromRmsEntityEntityType(MasterEntity masterEntity)
        {
            return masterEntity switch
            {
                MasterEntity.Incident => CopyFromRMSEntityEntityType.Incident,
                MasterEntity.Vehicle => CopyFromRMSEntityEntityType.Vehicle,
                MasterEntity.Person => CopyFromRMSEntityEntityType.Person,
                MasterEntity.Activity => CopyFromRMSEntityEntityType.Activity,
                MasterEntity.Other => null,
                _ => null,
            };
        }

        private VictimReceiptEntityType ToVictimReceiptEntityType(MasterEntity masterEntity)
        {
            return masterEntity switch
            {
                MasterEntity.Person => VictimReceiptEntityType.Person,
                MasterEntity.Incident => VictimReceiptEntityType.Incident,
                _ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null),
            };
        }

        public void LoadFromSaved(List<WrappedStatusChangeHistory> savedHistory)
        {
            // Replaces any pending entries, and a null list leaves the queue empty.
            _unsentHistory.Clear();
            if (savedHistory != null)
            {
                _unsentHistory.AddRange(savedHistory);
            }
        }

        public List<WrappedStatusChangeHistory> ToSaved()
        {
            // A copy, so later recording does not change the caller's list.
            return _unsentHistory.ToList();
        }

        public void RecordSent(List<WrappedStatusChangeHistory> sentHistory)
        {
            // Each sent entry removes the first equal pending entry. Entries not pending are
            // ignored.
            sentHistory.ForEach(s => _unsentHistory.Remove(s));

            if (_trackRevertValue)
            {
                _sentHistoryFromRevertValue.AddRange(sentHistory);
            }
        }

        public void TrackSentHistoryFromRevertValue()
        {
            _trackRevertValue = true;
            _sentHistoryFromRevertValue = new List<WrappedStatusChangeHistory>();
        }

        public void Revert(List<WrappedStatusChangeHistory> revertValueIdWrappedUnsentHistory)
        {
            // Example: a saved list [A, B, C] with A sent during tracking leaves [B, C] pending.
            _unsentHistory.Clear();
            if (revertValueIdWrappedUnsentHistory != null)
            {
                _unsentHistory.AddRange(revertValueIdWrappedUnsentHistory);
            }
            
            // Requires tracking to be active, since the tracked list is null otherwise.
            _sentHistoryFromRevertValue.ForEach(s => _unsentHistory.Remove(s));
        }

        public void StopTrackingSentHistoryFromRevertValue()
        {
            _trackRevertValue = false;
            // Later sends are no longer remembered for reverting.
            _sentHistoryFromRevertValue = null;
        }
    }
}
