/*
 * Argument for a new note item, optionally carrying the evidence item it comes from; NoteItem
 * stays settable after construction.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class NewItemEventArgs
{
    /// <summary>
    /// Shared instance built with the parameterless constructor, so its EvidenceItem is null.
    /// </summary>
    public static readonly NewItemEventArgs Empty = new();

    public NewItemEventArgs()
    {
    }

    public NewItemEventArgs(IEvidenceItem evidenceItem)
    {
        EvidenceItem = evidenceItem;
    }

    public IEvidenceItem EvidenceItem { get; }

    public INoteItem NoteItem { get; set; }
}
