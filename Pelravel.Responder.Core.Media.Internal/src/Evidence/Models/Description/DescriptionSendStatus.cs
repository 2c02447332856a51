/*
 * Server send state of a description; Unsent and Sending block applying downloaded descriptions.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description
{
    public enum DescriptionSendStatus
    {
        NeverChecked,
        Unsent,
        Sending,
        Sent,
        Error
    }
}
