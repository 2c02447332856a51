/*
 * Wraps one camera record from the gateway as an ICamera: it keeps the position label and the Id
 * as text, and ToString shows the position.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class Camera : ICamera
{
    public Camera(CameraGET_attributes dto)
    {
        Position = dto.Position.GetPositionLabel();
        Id = dto.Id.ToString()!;
    }

    public string Position { get; }
    public string Id { get; }

    public override string ToString()
    {
        return Position;
    }
}
