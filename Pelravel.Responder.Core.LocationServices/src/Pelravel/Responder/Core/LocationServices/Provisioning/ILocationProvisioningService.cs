/*
 * The location source that the agency's provisioning chose for this session (NMEA when the spec
 * names an external GPS, else the operating system's), so that a temporary source can be undone.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Core.LocationServices.Provisioning;

public interface ILocationProvisioningService
{
    LocationSourceType ProvisionedSourceType { get; }
}
