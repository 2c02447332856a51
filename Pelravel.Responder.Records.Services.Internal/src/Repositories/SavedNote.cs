/*
 * Holds one locally stored note. Besides the note and its client id, it keeps the send, delete and
 * workspace states, an optional expiry and ETag, links still waiting to be sent, and the tags and
 * body hash last known from the server. Enums are written to JSON as their names.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Records.Services.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Records.Services.Internal.Repositories {
	public class SavedNote {
		/// <summary>
		/// Newtonsoft uses this parameterless constructor when it reads stored notes.
		/// </summary>
		public SavedNote() {
		}

		/// <summary>
		/// deleteStatus defaults to DeleteStatus.None when left out. Both lists are stored by
		/// reference, so later changes to the caller's lists show up here.
		/// </summary>
		public SavedNote(Note note, string clientId, SendStatus sendStatus, DateTimeOffset? expiryDate, string? eTag, List<SavedNoteLink>? pendingLinks, List<NoteTag>? lastKnownServerTags, string? lastKnownServerBodyHash, WorkspaceState workspaceState, DeleteStatus deleteStatus = DeleteStatus.None) {
			this.Note = note;
			this.SendStatus = sendStatus;
			this.ExpiryDate = expiryDate;
			this.ETag = eTag;
			this.PendingLinks = pendingLinks;
			this.DeleteStatus = deleteStatus;
			this.ClientId = clientId;
			this.LastKnownServerBodyHash = lastKnownServerBodyHash;
			this.LastKnownServerTags = lastKnownServerTags;
			this.WorkspaceState = workspaceState;
		}

		public Note Note { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public SendStatus SendStatus { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public DeleteStatus DeleteStatus { get; set; }

		public DateTimeOffset? ExpiryDate { get; set; }

		public string? ETag { get; set; }


		public string? ClientId { get; set; }

		public List<SavedNoteLink>? PendingLinks { get; set; }

		public List<NoteTag>? LastKnownServerTags { get; set; }

		public string? LastKnownServerBodyHash { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public WorkspaceState WorkspaceState { get; set; }
	}
}
