/*
 * Supplies the user, the last known location, and the install, device, app and spec identifiers
 * that go with a form when it is sent or validated. Every member is a parameterless method that
 * returns a value on each call.
 */
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormMetadataProvider
    {
        /// <summary>
        /// The current user
        /// </summary>
        IUser GetUser();

        /// <summary>
        /// The last know location value
        /// </summary>
        ILocation GetLastKnownLocationValue();

        /// <summary>
        /// The app install ID
        /// </summary>
        public string GetAppInstallId();
        /// <summary>
        /// The device ID
        /// </summary>
        public string GetDeviceId();
        /// <summary>
        /// the device name
        /// </summary>
        public string GetDeviceName();
        /// <summary>
        /// the app version
        /// </summary>
        public string GetAppVersion();
        /// <summary>
        /// the spec name
        /// </summary>
        public string GetSpecName();
        /// <summary>
        /// the spec version
        /// </summary>
        public string GetSpecVersion();
    }
}
