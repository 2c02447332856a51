/*
 * Link states: linked, three pending kinds, and two stages of removal.
 */
namespace Pelravel.Responder.Records.Services.Model.Note.Links;

public enum NoteLinkType 
{
    Linked,
    PendingLocal,
    PendingRemote,
    PendingNew,
    Removing,
    Removed
}
