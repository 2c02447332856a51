/*
 * Carries an optional evidence item for a new note item. The shared Empty instance has none, and
 * NoteItem is settable so it can be supplied after creation.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes;

public class NewItemEventArgs
{
    public static readonly NewItemEventArgs Empty = new NewItemEventArgs();

    public IEvidenceItem EvidenceItem { get; }
    public INoteItem NoteItem { get; set; }

    public NewItemEventArgs()
    {
    }

    public NewItemEventArgs(IEvidenceItem evidenceItem)
    {
        EvidenceItem = evidenceItem;
    }
}
