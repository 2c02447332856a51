/*
 * Reads the local device's manufacturer and product name from Windows system support info each
 * time a property is read.
 */
using Pelravel.Responder.Infrastructure.Platform.System;
using SystemManufacturers = Windows.System.Profile.SystemManufacturers;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.System;

public class SystemInfoService : ISystemInfoService
{
    public string SystemProductName => SystemManufacturers.SystemSupportInfo.LocalDeviceInfo.SystemProductName;

    public string SystemManufacturer => SystemManufacturers.SystemSupportInfo.LocalDeviceInfo.SystemManufacturer;
}
