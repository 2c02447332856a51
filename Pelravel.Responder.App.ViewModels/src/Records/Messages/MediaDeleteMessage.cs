/*
 * Carries the id of a deleted media item, fixed at construction.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public class MediaDeleteMessage
{
    public string DeletedItemId { get; }

    public MediaDeleteMessage(string deletedItemId)
    {
        DeletedItemId = deletedItemId;
    }
}
