/*
 * Describes one recording: event id, label, times, a thumbnail, its video streams and a
 * placeholder flag. It also has async tag adding, tagging completion and refresh.
 */
namespace Pelravel.Responder.Core.Camera.Services;

/// <summary>
/// Represents a recording from a camera.
/// </summary>
public interface ICameraRecording
{
    /// <summary>
    /// Optional event raised when the recording instance is updated.
    /// </summary>
    event EventHandler? Updated;

    string EventId { get; }
    string Label { get; }
    /// <summary>
    /// Both times are nullable, so either may be unknown.
    /// </summary>
    DateTimeOffset? StartTime { get; }
    DateTimeOffset? StopTime { get; }
    ICameraThumbnail Thumbnail { get; }
    IReadOnlyList<ICameraStream> VideoStreams { get; }
    bool IsPlaceholder { get; }

    Task AddTagAsync(string tag, string value, CancellationToken cancellationToken);

    Task FinishTaggingAsync(CancellationToken cancellationToken);

    Task RefreshAsync(CancellationToken cancellationToken);
}
