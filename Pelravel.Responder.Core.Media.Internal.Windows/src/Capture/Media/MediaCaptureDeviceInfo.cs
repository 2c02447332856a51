/*
 * Wraps a Windows DeviceInformation as a bindable view-model exposing its id, name and enabled
 * flag. Construction and each Update copy those three values from the wrapped object into
 * properties that raise change notifications through SetProperty.
 */
using Windows.Devices.Enumeration;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media
{
    public class MediaCaptureDeviceInfo : ViewModelBase, IMediaDeviceInfo
    {
        private readonly DeviceInformation _deviceInfo;
        private string _id;
        private string _name;
        private bool _isEnabled;

        public MediaCaptureDeviceInfo(DeviceInformation deviceInfo)
        {
            _deviceInfo = deviceInfo;
            UpdateProperties();
        }

        /// <summary>
        /// Applies the platform update to the wrapped object first, then re-reads it so bound views
        /// receive the new values.
        /// </summary>
        public void Update(DeviceInformationUpdate updateInfo)
        {
            _deviceInfo.Update(updateInfo);
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            Id = _deviceInfo.Id;
            Name = _deviceInfo.Name;
            IsEnabled = _deviceInfo.IsEnabled;
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        /// <summary>
        /// The display name serves as the text form, for example when the device is shown as a
        /// plain string.
        /// </summary>
        public override string ToString() => Name;
    }
}
