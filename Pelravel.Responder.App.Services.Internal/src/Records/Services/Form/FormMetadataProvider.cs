/*
 * Gives forms the user, location, device, app and spec details they record. Each value is read
 * from its own injected service at the moment of the call. Nothing is cached, so two calls can
 * return different values if the underlying service changes between them.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormMetadataProvider : IFormMetadataProvider
    {
        private readonly ILocationService _locationService;
        private readonly IIdentitySource _identitySource;
        private readonly IAppInstallInfoService _appInstallInfoService;
        private readonly IDeviceService _deviceService;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ISpecService _specService;

        public FormMetadataProvider(
            ILocationService locationService,
            IIdentitySource identitySource,
            IAppInstallInfoService appInstallInfoService,
            IDeviceService deviceService,
            IApplicationInfo applicationInfo,
            ISpecService specService)
        {
            _locationService = locationService;
            _identitySource = identitySource;
            _appInstallInfoService = appInstallInfoService;
            _deviceService = deviceService;
            _applicationInfo = applicationInfo;
            _specService = specService;
        }

        public IUser GetUser()
        {
            return _identitySource.User;
        }

        public ILocation GetLastKnownLocationValue()
        {
            // Reads the location service's last known location instead of asking for a current
            // one.
            return _locationService.GetLastKnownLocation();
        }

        public string GetAppInstallId()
        {
            return _appInstallInfoService.AppInstallationInfo.AppInstallId;
        }

        public string GetDeviceId()
        {
            return _deviceService.DeviceInfo.Id;
        }

        public string GetDeviceName()
        {
            // The device name is the host description from the device info, not a separate name
            // field.
            return _deviceService.DeviceInfo.HostInfo.Description;
        }

        public string GetAppVersion()
        {
            return _applicationInfo.Version;
        }

        public string GetSpecName()
        {
            // Spec name and version both come from the package info of the currently available
            // spec, so they describe the same package only if the spec does not change between the
            // two calls.
            return _specService.AvailableSpec.PackageInfo.Name;
        }

        public string GetSpecVersion()
        {
            return _specService.AvailableSpec.PackageInfo.Version;
        }
    }
}
