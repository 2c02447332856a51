/*
 * Makes what one kind of capture (photo, audio or video) needs: the evidence item it records into
 * and the device capture for the chosen device.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public interface IEvidenceMediaCaptureFactory
{
    IInternalEvidenceItem CreateEvidenceItem();

    IMediaDeviceCapture CreateMediaDeviceCapture(IMediaDeviceInfo device);
}
