/*
 * Builds the metadata records that stamp who made a note change or creation and where it came
 * from. GetCachedSource fills a LastModifiedMetadata from the current device, app install id, app
 * version and signed-in user, plus a time the caller supplies. GetCachedCreationSource records
 * only the user, the location and the time. Every value is read from the injected services on each
 * call, so the records show whatever those services return at that moment.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes;

public class SourceDtoProvider : ISourceDtoProvider
{
    private readonly IDeviceService _deviceService;
    private readonly IIdentitySource _identitySource;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IAppInstallInfoService _appInstallInfoService;

    public SourceDtoProvider(IDeviceService deviceService,
        IIdentitySource identitySource,
        IApplicationInfo applicationInfo,
        IAppInstallInfoService appInstallInfoService
    )
    {
        _deviceService = deviceService;
        _identitySource = identitySource;
        _applicationInfo = applicationInfo;
        _appInstallInfoService = appInstallInfoService;
    }

    /// <summary>
    /// The time comes from the caller and not from the clock, so the stamp matches the moment the
    /// caller passes in.
    /// </summary>
    public LastModifiedMetadata GetCachedSource(DateTimeOffset lastModifiedDateTime) => new()
    {
        Type = LastModifiedMetadataType.Sender, // this field value isn't used by the notes domain, outside of this client.
        DeviceName = _deviceService.Device.Description,
        DeviceId = _deviceService.Device.Id,
        AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
        SoftwareVersion = _applicationInfo.Version,
        User = _identitySource.User.Username,
        Time = lastModifiedDateTime
    };

    /// <summary>
    /// Unlike the last-modified record, this one has no device or app fields.
    /// </summary>
    public CreationMetadata GetCachedCreationSource(DateTimeOffset creationDateTime, NoteLocation creationLocation) => new()
    {
        User = _identitySource.User.Username,
        Location = creationLocation,
        Time = creationDateTime
    };
}
