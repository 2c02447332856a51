/*
 * Files notes into folders: NoteAssociation exposes a note's ClientId as its Id, matching the key
 * of a folder's Notes cache, and the overrides add or remove a batch of notes in one folder; a
 * null batch does nothing.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.App.Services.Records.Model.Note;
using DynamicData;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class NoteAssociations : BaseItemAssociationsCollection<NoteAssociation, INote>
{
    protected override void AddToFolder(BaseFolder folder, IEnumerable<NoteAssociation> items)
    {
        items?.ForEach(x => folder.Notes.AddOrUpdate(x.AssociatedObject));
    }

    protected override void RemoveFromFolder(BaseFolder folder, IEnumerable<NoteAssociation> items)
    {
        items?.ForEach(x => folder.Notes.Remove(x.Id));
    }
}

public class NoteAssociation : BaseIncidentAssociation<INote>
{
    public NoteAssociation(INote associatedObject)
        : base(associatedObject, x => x.ClientId)
    {
    }
}
