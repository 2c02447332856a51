/*
 * Watches video capture devices through the shared media device watcher. It picks as default the
 * first enabled device in its list, or null when no device is enabled.
 */
using System.Linq;
using Windows.Devices.Enumeration;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video
{
    public class VideoDeviceWatcher : MediaDeviceWatcher
    {
        public VideoDeviceWatcher() : base(DeviceClass.VideoCapture)
        {
        }

        public override IMediaDeviceInfo? GetDefaultDevice()
        {
            return Devices.FirstOrDefault(x => x.IsEnabled);
        }
    }
}
