namespace Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging
{
    using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
    using Pelravel.Responder.Core.Camera.Services.Tagging;

    /// <summary>
    /// Factory That produces objects representing the properties presented by the camera, which can be traversed to obtains
    /// a form used for entering and submitting tag data.
    /// </summary>
    public interface ICameraTagsFormFactory
    {
        /// <summary>
        /// Creates an object representing the properties presented on the camera, which can be traversed to obtains a form
        /// used for entering and submitting tag data.
        /// </summary>
        /// <param name="configuration">An object representing camera system settings.</param>
        /// <returns>An object representing the properties presented on the camera, which can be traversed to obtains a form
        /// used for entering and submitting tag data.</returns>
        ICameraTagsForm CreateForm(Configuration configuration);
    }
}
