/*
 * Exposes the current device, a cancellable asynchronous fetch of it, and a setup request taking a
 * canSkip flag.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Device;

public interface IDeviceService
{
    IDevice DeviceInfo { get; }
    Task<IDevice> GetDeviceInfoAsync(CancellationToken cancellationToken = default);
    Task RequestDeviceSetupAsync(bool canSkip);
}
