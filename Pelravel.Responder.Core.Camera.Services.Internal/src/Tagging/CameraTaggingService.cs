/*
 * Sends the tags entered for one recording to the camera, one request a tag, then tells the camera
 * that tagging of that recording is finished.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Camera.Services.Tagging;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;

public class CameraTaggingService(ICameraContext _cameraContext) : ICameraTaggingService
{
    public async Task AddTagsAsync(string eventId, IEnumerable<CameraTag> tags, CancellationToken cancellationToken)
    {
        foreach (var tag in tags)
        {
            await _cameraContext.Client.AddTagOfDeviceEventAsync(eventId, tag.Name, new EventTagItemValue { Text = tag.Value }, cancellationToken);
        }

        await _cameraContext.Client.FinishTaggingOfDeviceEventAsync(eventId, cancellationToken);
    }
}
