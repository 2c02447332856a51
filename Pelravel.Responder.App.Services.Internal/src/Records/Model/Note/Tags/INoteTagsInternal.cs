/*
 * Extends a note's public tags with conversion to and from gateway NoteTag DTOs and the saved
 * note. Server data comes in through three calls: an update, a merge, and a separate call after a
 * successful send. Each of these also takes the note update context.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model.Note.Tags;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Tags
{
    public interface INoteTagsInternal : INoteTags
    {
        ICollection<NoteTag> ToDtoTags();

        void PopulateFromSaved(SavedNote savedNote);

        void UpdateFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context);
        void MergeFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context);

        void UpdateFromSuccessfulSend(Core.GatewayClients.Generated.Notes.Note savedNoteNote, INoteUpdateContext context);

        List<NoteTag> ToSavedServerTags();
    }
}
