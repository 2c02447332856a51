/*
 * Outcome codes for receive, save and send operations. Cancelled appears in all three.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model
{
    public enum ReceiveResultStatus
    {
        Received,
        Error,
        Cancelled,
    }
    public enum SaveResultStatus
    {
        Saved,
        Deleted,
        Failed,
        Cancelled,
    }
    /// <summary>
    /// Sending has the most outcomes, including a conflict and a too-large result.
    /// </summary>
    public enum SendResultStatus
    {
        Sent, 
        Deleted,
        Conflicted,
        Missing,
        TooLarge,
        Failed,
        Cancelled
    }
}
