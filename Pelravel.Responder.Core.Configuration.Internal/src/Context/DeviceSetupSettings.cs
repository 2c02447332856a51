/*
 * Settings object holding the device set-up client's base URL, which configuration must supply.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.Context;

public class DeviceSetupSettings
{
    public string BaseUrl { get; set; } = null!;
}
