/*
 * Device status: recording and live-stream flags, and an officer id that may be null.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraDeviceState
{
    bool IsRecording { get; }

    bool IsLiveStreamActive { get; }

    string? LoggedInOfficerId { get; }

}
