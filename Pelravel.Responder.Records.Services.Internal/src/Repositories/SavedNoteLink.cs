/*
 * Describes a link from a note to a case number or a new form's client id, with an optional id and
 * a link type written as its name.
 */
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Records.Services.Internal.Repositories {
	public class SavedNoteLink {
		public SavedNoteLink() {
		}

		/// <summary>
		/// Maps the NoteLinkState to a NoteLinkType with ToLinkType and hands off to the other
		/// constructor, so only the type is kept.
		/// </summary>
		public SavedNoteLink(string? caseNumber, string newFormClientId, NoteLinkState linkState, string? id) : this(caseNumber, newFormClientId, linkState.ToLinkType(), id) {
		}

		public SavedNoteLink(string? caseNumber, string newFormClientId, NoteLinkType linkType, string? id) {
			this.CaseNumber = caseNumber;
			this.NewFormClientId = newFormClientId;
			this.LinkType = linkType;
			this.Id = id;
		}

		public string? Id { get; set; }

		public string? CaseNumber { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public NoteLinkType LinkType { get; set; }

		public string? NewFormClientId { get; set; }
	}
}
