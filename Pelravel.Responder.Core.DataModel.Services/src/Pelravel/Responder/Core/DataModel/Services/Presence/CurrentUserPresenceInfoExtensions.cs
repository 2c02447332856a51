/*
 * Maps the current user's presence onto the documents the streaming gateway takes, in the
 * connection request and in a presence update: one document while the user is in one, none when
 * the presence is cleared.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Core.DataModel.Services.Presence;

public static class CurrentUserPresenceInfoExtensions
{
    public static List<DocumentPresence> ToCurrentDocuments(this CurrentUserPresenceInfo? presence)
    {
        var documents = new List<DocumentPresence>();

        if (presence.HasValue)
        {
            documents.Add(new DocumentPresence
            {
                DocumentId = presence.Value.DocumentId,
                SectionId = presence.Value.SectionId,
                SubSectionId = presence.Value.SubSectionId,
                DocumentMode = presence.Value.Mode switch
                {
                    PresenceMode.Editing => DocumentPresenceDocumentMode.Arrow,
                    PresenceMode.Redacting => DocumentPresenceDocumentMode.Chevron,
                    PresenceMode.Viewing => DocumentPresenceDocumentMode.LeftChevron,
                    _ => DocumentPresenceDocumentMode.None
                }
            });
        }

        return documents;
    }
}
