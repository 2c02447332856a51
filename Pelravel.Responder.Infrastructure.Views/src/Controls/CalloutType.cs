namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes how the callout should be colored.
    /// </summary>
    public enum CalloutType
    {
        /// <summary>
        /// Used for information.
        /// </summary>
        Information,

        /// <summary>
        /// Used for information about a success.
        /// </summary>
        Success,

        /// <summary>
        /// Used to message something is a warning.
        /// </summary>
        Warning,

        /// <summary>
        /// Used to message something is an alert.
        /// </summary>
        Alert,
    }
}
