/*
 * Editable link between a note and an incident record. It has calls to link or unlink and an event
 * raised when the record changes.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;

public interface IEditableNoteLinkViewModel : IDestructible
{
    event EventHandler IncidentRecordChanged;
    IEditableIncidentRecord EditableIncidentRecord { get; }

    void LinkToNote();

    void UnlinkNote();
}
