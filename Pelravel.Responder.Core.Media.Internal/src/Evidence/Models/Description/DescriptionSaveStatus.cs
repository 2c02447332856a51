/*
 * Local save state of an item's description, from none through saving to saved or error.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description
{
    public enum DescriptionSaveStatus
    {
        NoDescription,
        Unsaved,
        Saving,
        Saved,
        Error
    }
}
