/*
 * Adds a batch of tags to the recording identified by its event id.
 */
namespace Pelravel.Responder.Core.Camera.Services.Tagging;

public interface ICameraTaggingService
{
    Task AddTagsAsync(string eventId, IEnumerable<CameraTag> tags, CancellationToken cancellationToken);
}
