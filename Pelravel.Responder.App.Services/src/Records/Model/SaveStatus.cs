namespace Pelravel.Responder.App.Services.Records.Model
{
    /// <summary>
    /// This type enumerates the possible Save states for a form.
    /// </summary>
    public enum SaveStatus
    {
        /// <summary>
        /// A form that was created but hasn't been explicitly saved yet
        /// </summary>
        New,

        /// <summary>
        /// The form has changes which have not been saved
        /// </summary>
        Unsaved,

        /// <summary>
        /// The form is in the process of being saved.
        /// </summary>
        Saving,

        /// <summary>
        /// The form has been saved
        /// </summary>
        Saved,

        /// <summary>
        /// An error occured while saving the form.
        /// </summary>
        Error
    }
}
