/*
 * Message carrying the id of a media item that has been deleted.
 */
namespace Pelravel.Responder.Records.ViewModels.Messages;

public class MediaDeleteMessage
{
    public string DeletedItemId { get; }

    public MediaDeleteMessage(string deletedItemId)
    {
        DeletedItemId = deletedItemId;
    }
}
