namespace Pelravel.Responder.Records.Services.Internal.Model
{
    /// <summary>
    /// The result of a Form or Note Record send request
    /// </summary>
    public enum SendResultStatus
    {
        /// <summary>
        /// The Form/Note was successfully sent
        /// </summary>
        Sent,

        /// <summary>
        /// The item was deleted before the send could be completed
        /// and will not be reattempted
        /// </summary>
        Deleted,

        /// <summary>
        /// The save attempt conflicted with the server state.
        /// You must fetch the server state, mark the conflict resolved
        /// and then resend.
        /// </summary>
        Conflicted,

        /// <summary>
        /// The save attempted failed as the item couldn't be found
        /// in Records. The item will soon be deleted
        /// </summary>
        Missing,

        /// <summary>
        /// The request failed as one or more attachments
        /// we too large to send using the REST endpoint.
        /// You most use the link send method instead.
        /// </summary>
        TooLarge,

        /// <summary>
        /// The send attempt failed - retry later
        /// </summary>
        Failed,

        /// <summary>
        /// THe send attempt was cancelled and may be retried later
        /// </summary>
        Cancelled
    }
}
