namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    /// <summary>
    /// Entity search alert level based on score
    /// </summary>
    public enum EntitySearchAlertLevel
    {
        /// <summary>
        /// The low level
        /// </summary>
        Low,

        /// <summary>
        /// The medium level
        /// </summary>
        Medium,

        /// <summary>
        /// The high level
        /// </summary>
        High
    }
}
