/*
 * Wraps one form history entry (a status change, a copy from an entity or document, or an issued
 * victim receipt) in a single JSON record tagged by Type. Each typed constructor sets the tag and
 * fills only the matching payload, and the JSON constructor rebuilds saved entries. Equality and
 * hashing use only Id and Type.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.History
{
    public class WrappedStatusChangeHistory
    {
        /// <summary>
        /// Used when reading saved JSON, so Type falls back to StateChange if the field is absent.
        /// IssuedVictimReceipt is not a parameter here and is filled through its private setter
        /// marked JsonProperty.
        /// </summary>
        [JsonConstructor]
        public WrappedStatusChangeHistory(string? id, RecentStatusChangeHistory? stateChange, CopyFrom? copyFrom, ChangeHistoryType type = ChangeHistoryType.StateChange)
        {
            Id = id;
            Type = type;
            StateChange = stateChange;
            CopyFrom = copyFrom;
        }

        public WrappedStatusChangeHistory(RecentStatusChangeHistory change)
        {
            // A status change has no id of its own, so each wrap gets a fresh GUID and two wraps
            // of the same change never compare equal.
            Id = Guid.NewGuid().ToString();
            Type = ChangeHistoryType.StateChange;
            StateChange = change;
        }

        public WrappedStatusChangeHistory(CopyFromRMSEntity copy)
        {
            Id = copy.Id;
            Type = ChangeHistoryType.CopyFrom;
            CopyFrom = copy;
        }

        public WrappedStatusChangeHistory(CopyFromDocument copy)
        {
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
        
        public string Id { get; }

        /// <summary>
        /// Written as the enum name, e.g. "CopyFrom" rather than 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public ChangeHistoryType Type { get; }

        [JsonProperty(PropertyName = "Change")] // This is "renamed" to maintain backwards compat with the old serialized value of WrappedStatusChangeHistory
        public RecentStatusChangeHistory? StateChange { get; }
        
        [JsonProperty]
        public CopyFrom? CopyFrom { get; }
        
        [JsonProperty]
        public VictimReceipt? IssuedVictimReceipt { get; private set; }

        protected bool Equals(WrappedStatusChangeHistory other)
        {
            // Payloads are ignored, so two entries with the same Id and Type are equal even if
            // their contents differ.
            return Id == other.Id && Type == other.Type;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((WrappedStatusChangeHistory) obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Id, (int) Type);
        }

        public enum ChangeHistoryType
        {
            StateChange,
            CopyFrom,
            IssuedVictimReceipt,
        }
    }
}
