/*
 * Builds the metadata stamped on notes: a last-modified record with device, app install, software
 * version and user, and a creation record with user, location and time. Both read the current
 * device, install and user values on every call; only the time and the location come from the
 * caller.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

public class SourceDtoProvider : ISourceDtoProvider
{
  private readonly IDeviceService _deviceService;
  private readonly IIdentitySource _identitySource;
  private readonly Infrastructure.ApplicationInfo.Info.IApplicationInfo _applicationInfo;
  private readonly IAppInstallInfoService _appInstallInfoService;

  public SourceDtoProvider(IDeviceService deviceService, IIdentitySource identitySource,
    Infrastructure.ApplicationInfo.Info.IApplicationInfo applicationInfo, IAppInstallInfoService appInstallInfoService)
  {
    _deviceService = deviceService;
    _identitySource = identitySource;
    _applicationInfo = applicationInfo;
    _appInstallInfoService = appInstallInfoService;
  }

  public LastModifiedMetadata GetCachedSource(DateTimeOffset lastModifiedDateTime)
  {
    // Type is always Interactive, and the time is passed in rather than read from a clock.
    return new LastModifiedMetadata()
    {
      Type = LastModifiedMetadataType.Interactive,
      DeviceName = _deviceService.DeviceInfo.HostInfo.Description,
      DeviceId = _deviceService.DeviceInfo.Id,
      AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
      SoftwareVersion = _applicationInfo.Version,
      User = _identitySource.User.Username,
      Time = lastModifiedDateTime,
    };
  }

  public CreationMetadata GetCachedCreationSource(DateTimeOffset creationDateTime, NoteLocation creationLocation)
  {
    // Unlike the last-modified record, this one carries no device or install details.
    return new CreationMetadata()
    {
      User = _identitySource.User.Username,
      Location = creationLocation,
      Time = creationDateTime
    };
  }
}
