/*
 * Holds thumbnail bytes and a download flag; callers request a thumbnail, then read the bytes
 * after Updated fires.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraThumbnail
{
    /// <summary>
    /// Event raised when the thumbnail is updated via <see cref="RequestThumbnail"/>.
    /// </summary>
    event EventHandler? Updated;

    byte[] Thumbnail { get; }

    bool IsDownloading { get; }

    void RequestThumbnail();
}
