using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model.Note.Tags;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Tags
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
