namespace Pelravel.Responder.Infrastructure.Identity.Device;

public class DeviceNameSettings
{
    public string DeviceNameFormat { get; set; }
}
