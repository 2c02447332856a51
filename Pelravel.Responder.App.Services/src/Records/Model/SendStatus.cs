namespace Pelravel.Responder.App.Services.Records.Model
{
    /// <summary>
    /// This type enumerates the possible send states for a form.
    /// </summary>
    public enum SendStatus
    {
        /// <summary>
        /// A query that was created but hasn't been explicitly saved yet
        /// </summary>
        New,

        /// <summary>
        /// The form has changes which have not been sent
        /// </summary>
        Unsent,

        /// <summary>
        /// The form is in the process of being transmitted
        /// </summary>
        Sending,

        /// <summary>
        /// The form has been successfully sent
        /// </summary>
        Sent,

        /// <summary>
        /// An error occured while sending the form
        /// </summary>
        Error,

        /// <summary>
        /// The form could not be sent because it was too large
        /// </summary>
        TooLarge,

        /// <summary>
        /// The form version conflicts with an existing version
        /// </summary>
        Conflicted
    }
}
