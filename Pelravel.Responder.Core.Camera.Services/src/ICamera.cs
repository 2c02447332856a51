/*
 * One camera on a device, identified by id and position text.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICamera
{
    string Id { get; }

    string Position { get; }

}
