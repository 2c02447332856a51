namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Logging
{
    /// <summary>
    /// Represents the app update operation.
    /// </summary>
    public enum UpdateOperation
    {
        /// <summary>
        /// Represents the check for updates operation.
        /// </summary>
        CheckForUpdates,

        /// <summary>
        /// Represents the update operation.
        /// </summary>
        Update
    }
}
