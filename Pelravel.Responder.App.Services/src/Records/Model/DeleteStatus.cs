namespace Pelravel.Responder.App.Services.Records.Model
{
    /// <summary>
    /// This type enumerates the possible deletion states for a query.
    /// </summary>
    public enum DeleteStatus
    {
        /// <summary>
        /// The query exists on the server (except when in CC)
        /// </summary>
        Valid = 0,

        /// <summary>
        /// The deletion operation is in progress server-side
        /// </summary>
        MarkedForDeletion = 1,

        /// <summary>
        /// The form has been deleted on the server, but the mobile device hasn't
        /// yet learned about that
        /// </summary>
        DeletedServer = 2,

        /// <summary>
        /// The form has been deleted locally
        /// </summary>
        Deleted = 3
    }
}
