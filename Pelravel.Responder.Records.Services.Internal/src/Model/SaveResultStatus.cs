namespace Pelravel.Responder.Records.Services.Internal.Model
{
    /// <summary>
    /// The result of a Form or Note Record save
    /// </summary>
    public enum SaveResultStatus
    {
        /// <summary>
        /// The Form/Note was saved
        /// </summary>
        Saved,

        /// <summary>
        /// The Form/Note was deleted and could not be saved
        /// </summary>
        Deleted,

        /// <summary>
        /// The save attempt failed - retry later
        /// </summary>
        Failed,

        /// <summary>
        /// THe save attempt was cancelled and may be retried later
        /// </summary>
        Cancelled
    }
}
