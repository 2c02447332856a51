/*
 * Watches the microphones; the default is the first enabled one.
 */
using System.Linq;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Windows.Devices.Enumeration;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Audio;

public class AudioDeviceWatcher : MediaDeviceWatcher
{
    /// <summary>
    /// The audio capture device class given to the base watcher decides which devices the inherited
    /// Devices list holds.
    /// </summary>
    public AudioDeviceWatcher() : base(DeviceClass.AudioCapture)
    {
    }

    public override IMediaDeviceInfo? GetDefaultDevice()
    {
        // Gives null when the list is empty or every device is disabled, so callers must cope with
        // having no microphone.
        return Devices.FirstOrDefault(x => x.IsEnabled);
    }
}
