/*
 * Device identity: a required identifier and host information, both set only at creation.
 */
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;

namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public class Device : IDevice
{
    public required string Id { get; init; }
    public required IHostInfo HostInfo { get; init; }
}
