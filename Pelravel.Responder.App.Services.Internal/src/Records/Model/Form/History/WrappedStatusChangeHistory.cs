/*
 * Wraps one history event of four kinds with an Id and a Type discriminator, so the pending list
 * can hold mixed entries and be serialized with Newtonsoft. Each typed constructor sets Type and
 * exactly one payload property, leaving the others null. Two wrappers are equal when Id and Type
 * match, whatever their payloads. Pending-list removal relies on this equality.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.History
{
    public class WrappedStatusChangeHistory
    {
        /// <summary>
        /// Used when reading JSON; only id, stateChange, copyFrom and type are taken as arguments,
        /// and type falls back to StateChange when omitted.
        /// </summary>
        [JsonConstructor]
        public WrappedStatusChangeHistory(string id, RecentStatusChangeHistory stateChange, CopyFromV3 copyFrom, ChangeHistoryType type = ChangeHistoryType.StateChange)
        {
            Id = id;
            Type = type;
            StateChange = stateChange;
            CopyFrom = copyFrom;
        }

        public WrappedStatusChangeHistory(RecentStatusChangeHistory change)
        {
            Id = Guid.NewGuid().ToString(); // no reason to rely on the cloud to generate Ids for status changes. We'll set our own
            Type = ChangeHistoryType.StateChange;
            StateChange = change;
        }

        public WrappedStatusChangeHistory(CopyFromRMSEntityV3 copy)
        {
            // Copying the same entity twice yields equal wrappers.
            Id = copy.Id;
            Type = ChangeHistoryType.CopyFrom;
            CopyFrom = copy;
        }

        public WrappedStatusChangeHistory(CopyFromDocumentV3 copy)
        {
            // Copies of the same document yield equal wrappers.
            Id = copy.DocumentId;
            Type = ChangeHistoryType.CopyFrom;
            CopyFrom = copy;
        }

        public WrappedStatusChangeHistory(VictimReceipt issuedVictimReceipt)
        {
            Id = issuedVictimReceipt.Id;
            Type = ChangeHistoryType.IssuedVictimReceipt;
            IssuedVictimReceipt = issuedVictimReceipt;
        }

        public WrappedStatusChangeHistory(WorkflowRequest workflowRequest)
        {
            // A fresh GUID means no two workflow-request wrappers ever compare equal.
            Id = Guid.NewGuid().ToString();
            Type = ChangeHistoryType.WorkflowRequest;
            WorkflowRequest = workflowRequest;
        }

        public string Id { get; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public ChangeHistoryType Type { get; }

        [JsonProperty("Change")]
        public RecentStatusChangeHistory StateChange { get; }

        [JsonProperty]
        public CopyFromV3 CopyFrom { get; }

        [JsonProperty]
        public VictimReceipt IssuedVictimReceipt { get; private set; }

        [JsonProperty]
        public WorkflowRequest WorkflowRequest { get; private set; }

        protected bool Equals(WrappedStatusChangeHistory other)
        {
            // Payloads are not compared, so two entries with the same Id and Type count as one.
            return Id == other.Id && Type == other.Type;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact runtime type match is required, so a derived instance never equals a base
            // one.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((WrappedStatusChangeHistory)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields as Equals, keeping hashing consistent with equality.
            return HashCode.Combine(Id, (int)Type);
        }

        public enum ChangeHistoryType
        {
            StateChange,
            CopyFrom,
            IssuedVictimReceipt,
            WorkflowRequest
        }
    }
}
