/*
 * Presence for the current document: builds presence for a connection request, hands out pending
 * updates and takes confirmation once they are sent, and holds and clears other users' presence
 * with an update event.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Presence;

public interface IPresenceService
{
    event EventHandler? PresenceUpdated;

    CurrentUserPresenceInfo? GetPresenceForConnectionRequest();

    bool TryGetPresenceUpdateToSend(out CurrentUserPresenceInfo? userPresence);

    /// <summary>
    /// Confirms a send, taking the value that TryGetPresenceUpdateToSend returned.
    /// </summary>
    void SendCompleted(CurrentUserPresenceInfo? sentUserPresence);

    IDocumentPresenceInfo DocumentPresenceInfo { get; }

    void UpdateDocumentPresence(CurrentUserPresenceInfo info);

    public void ClearDocumentPresence();
}
