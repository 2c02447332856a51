namespace Pelravel.Responder.App.Services.Records.Model
{
    /// <summary>
    /// This type enumerates the possible receive states for a form.
    /// </summary>
    public enum ReceiveStatus
    {
        /// <summary>
        /// The form has been received
        /// </summary>
        Received = 0,

        /// <summary>
        /// The form is waiting for controller resources to become available and may be
        /// receiving currently
        /// </summary>
        Receiving,

        /// <summary>
        /// There was an error receiving the form
        /// </summary>
        Error
    }
}
