/*
 * Watches the barcode scanners that Windows offers, camera-based ones included; the default is the
 * first enabled one.
 */
using System.Linq;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Windows.Devices.PointOfService;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;

public class BarcodeDeviceWatcher : MediaDeviceWatcher
{
    public BarcodeDeviceWatcher() : base(BarcodeScanner.GetDeviceSelector())
    {
    }

    public override IMediaDeviceInfo? GetDefaultDevice()
    {
        return Devices.FirstOrDefault(x => x.IsEnabled);
    }
}
