/*
 * Message that starts or stops media recording for an evidence type. Both constructors are
 * private, so the only way to create one is through the Start and Stop factories. Start carries
 * the note view model as well; Stop carries no note, so Note is null on every stop message.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.Services.Records.Model.Note;

namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public class MediaRecordMessage
{
    public NoteViewModel Note { get; }
    public EvidenceType EvidenceType { get; }
    public MediaRecordAction RecordAction { get; }

    /// <summary>
    /// Chains to the two-argument constructor to set the evidence type and action, then adds the
    /// note.
    /// </summary>
    MediaRecordMessage(NoteViewModel note, EvidenceType evidenceType, MediaRecordAction recordAction) : this(evidenceType, recordAction)
    {
        Note = note;
    }
    
    MediaRecordMessage(EvidenceType evidenceType, MediaRecordAction recordAction)
    {
        EvidenceType = evidenceType;
        RecordAction = recordAction;
    }

    public static MediaRecordMessage Start(NoteViewModel note, EvidenceType evidenceType)
    {
        return new MediaRecordMessage(note, evidenceType, MediaRecordAction.Start);
    }

    public static MediaRecordMessage Stop(EvidenceType evidenceType)
    {
        return new MediaRecordMessage(evidenceType, MediaRecordAction.Stop);
    }
}
