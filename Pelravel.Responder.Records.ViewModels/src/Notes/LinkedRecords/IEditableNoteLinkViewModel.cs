using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
	/// <summary>
	/// ViewModel for an editable <see cref="NoteLink"/>.
	/// </summary>
	public interface IEditableNoteLinkViewModel : IDestructible
	{
		/// <summary>
		/// Invoked when the incident record is changed.
		/// </summary>
		event EventHandler IncidentRecordChanged;

		/// <summary>
		/// The underlying IEditableIncidentRecord service model.
		/// </summary>
		IEditableIncidentRecord EditableIncidentRecord { get; }

		/// <summary>
		/// Add a 'soft' link between the note and the incident record.
		/// </summary>
		void LinkToNote();

		/// <summary>
		/// Remove the link between the note and the incident record.
		/// </summary>
		void UnlinkNote();
	}
}
