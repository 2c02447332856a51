namespace Pelravel.Responder.Core.Camera.Services.Internal.Services
{
    using System.Threading.Tasks;

    /// <summary>
    /// Interface that allows image thumbnails to be accessed from the camera
    /// </summary>
    public interface ICameraThumbnailClient
    {
        /// <summary>
        /// Get a thumbnail image from the camera, provided a authentication header with valid token must be present
        /// </summary>
        /// <param name="url">String containing the full URL to the image object.</param>
        Task<byte[]> GetThumbnailAsync(string url);
    }
}
