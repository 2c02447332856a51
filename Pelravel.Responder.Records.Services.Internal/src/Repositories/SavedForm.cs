/*
 * Holds one locally stored form: the form data, its client-side id, send, delete and workspace
 * states, an expiry, three flags, and the history entries not yet sent. Unsent history of all
 * kinds sits in one mixed list of wrapped entries. Typed views read that list by filtering it on
 * entry type. The views, HasAnyUnsentHistory and FormId are computed on read and left out of JSON,
 * so only the mixed list is stored. Enum properties are written as their names, not as numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Model.Form.History;
using Pelravel.Responder.Records.Services.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Records.Services.Internal.Repositories {
	public class SavedForm {
		/// <summary>
		/// Newtonsoft uses this public parameterless constructor when it reads stored JSON, then
		/// fills the properties through their setters.
		/// </summary>
		public SavedForm() {
		}

		public SavedForm(string clientId, Form dto, SendStatus sendStatus, DeleteStatus deleteStatus, bool isManagedByDistribution, bool isRequiredForConflictResolution, bool isOnServer, WorkspaceState workspaceState) {
			this.ClientId = clientId;
			this.FormDto = dto;
			this.SendStatus = sendStatus;
			this.DeleteStatus = deleteStatus;
			this.IsManagedByDistribution = isManagedByDistribution;
			this.IsRequiredForConflictResolution = isRequiredForConflictResolution;
			this.IsOnServer = isOnServer;
			this.WorkspaceState = workspaceState;
		}

		public string ClientId { get; set; }

		public Form FormDto { get; set; }

		/// <summary>
		/// Serialized under the name UnsentHistory, so stored JSON keeps that key whatever the C#
		/// property is called.
		/// </summary>
		[JsonProperty("UnsentHistory")]
		public List<WrappedStatusChangeHistory>? IdWrappedUnsentHistory { get; set; }

		[JsonIgnore]
		public List<RecentStatusChangeHistory> UnsentStateChangeHistory => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.StateChange, w => w.StateChange);

		[JsonIgnore]
		public List<CopyFrom> UnsentCopyFromHistory => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.CopyFrom, w => w.CopyFrom);

		[JsonIgnore]
		public List<VictimReceipt> UnsentIssuedVictimReceipts => GetUnsentHistory(WrappedStatusChangeHistory.ChangeHistoryType.IssuedVictimReceipt, w => w.IssuedVictimReceipt);
		
		/// <summary>
		/// A null list and an empty list both give false.
		/// </summary>
		[JsonIgnore]
		public bool HasAnyUnsentHistory => this.IdWrappedUnsentHistory?.Any() == true;

		/// <summary>
		/// ToNonNull is applied because the stored list may be null. Each call builds a new list of
		/// the matching entries in stored order, so adding to a returned list does not change what
		/// is stored.
		/// </summary>
		private List<T> GetUnsentHistory<T>(WrappedStatusChangeHistory.ChangeHistoryType type, Func<WrappedStatusChangeHistory, T> selector) {
			return this.IdWrappedUnsentHistory.ToNonNull().Where(w => w.Type == type).Select(selector).ToList();
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public SendStatus SendStatus { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public DeleteStatus DeleteStatus { get; set; }


		public DateTimeOffset? ExpiryDate { get; set; }

		public bool IsManagedByDistribution { get; set; }
		public bool IsRequiredForConflictResolution { get; set; }
		public bool IsOnServer { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public WorkspaceState WorkspaceState { get; set; }

		/// <summary>
		/// Read from FormDto each time, so FormDto must be set before FormId is read.
		/// </summary>
		[JsonIgnore]
		public string FormId => this.FormDto.GetId();
	}
}
