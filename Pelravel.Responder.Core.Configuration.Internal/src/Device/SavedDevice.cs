/*
 * Stored form of the device ID, written and read by the repository.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public class SavedDevice
{
    public string Id { get; set; } = null!;
}
