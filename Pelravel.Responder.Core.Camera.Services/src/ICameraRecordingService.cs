/*
 * Recording service exposing a count, a recording flag, loading, and a DynamicData change-set
 * stream of recordings keyed by string. Its new-recording event carries a string.
 */
using DynamicData;

namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraRecordingService
{
    event EventHandler<string> NewRecordingReceived;
    event EventHandler RecordingStatusChanged;

    int RecordingCount { get; }
    bool IsRecording { get; }

    Task LoadRecordingsAsync(CancellationToken cancellationToken);


    IObservable<IChangeSet<ICameraRecording, string>> ConnectToRecordings();
}
