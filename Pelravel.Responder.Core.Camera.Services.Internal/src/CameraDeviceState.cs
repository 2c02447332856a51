/*
 * Holds a device's recording flag, live stream flag and logged-in officer. Unknown is the default
 * struct, with both flags false and a null officer Id.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public partial struct CameraDeviceState : ICameraDeviceState
{
    public CameraDeviceState(DeviceState deviceState)
    {
        IsRecording = deviceState.IsRecording;
        IsLiveStreamActive = deviceState.IsLiveStreamActive;
        LoggedInOfficerId = deviceState.LoggedInOfficerId;
    }

    public bool IsRecording { get; }
    public bool IsLiveStreamActive { get; }
    public string LoggedInOfficerId { get; }

    public static CameraDeviceState Unknown => default(CameraDeviceState);
}
