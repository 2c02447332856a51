/*
 * A device identified by an Id, paired with its host information.
 */
using Pelravel.Responder.Infrastructure.Identity.HostInfo;

namespace Pelravel.Responder.Infrastructure.Identity.Device;

public interface IDevice
{
    string Id { get; }
    IHostInfo HostInfo { get; }
}
