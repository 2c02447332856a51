/*
 * Message asking for media recording to start or stop for an evidence type. Both constructors are
 * private, so instances come only from the Start and Stop factories.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.ViewModels.Notes;

namespace Pelravel.Responder.Records.ViewModels.Messages;

public class MediaRecordMessage
{
    /// <summary>
    /// Null on Stop messages, since only Start supplies a note.
    /// </summary>
    public NoteViewModel? Note { get; }
    public EvidenceType EvidenceType { get; }
    public MediaRecordAction RecordAction { get; }

    /// <summary>
    /// Chains to the two-argument constructor first, then sets Note.
    /// </summary>
    private MediaRecordMessage(NoteViewModel note, EvidenceType evidenceType, MediaRecordAction recordAction)
        : this(evidenceType, recordAction)
    {
        Note = note;
    }

    private MediaRecordMessage(EvidenceType evidenceType, MediaRecordAction recordAction)
    {
        EvidenceType = evidenceType;
        RecordAction = recordAction;
    }

    public static MediaRecordMessage Start(NoteViewModel note, EvidenceType evidenceType) => new MediaRecordMessage(note, evidenceType, MediaRecordAction.Start);
    public static MediaRecordMessage Stop(EvidenceType evidenceType) => new MediaRecordMessage(evidenceType, MediaRecordAction.Stop);
}
