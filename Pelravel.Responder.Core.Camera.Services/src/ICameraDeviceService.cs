/*
 * Exposes the active device, which may be null, with a change event.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraDeviceService
{
    event EventHandler ActiveDeviceChanged;
    ICameraDevice? ActiveDevice { get; }

}
