/*
 * Wraps one camera recording event. Its fields come from a list-item DTO when built from the paged
 * listing, or from a full event DTO when built from a single fetch; it can also stand in as a
 * placeholder before details arrive. RefreshAsync fetches the full event by EventId and fills in
 * the fields again on the same object, then raises Updated so that anyone holding this object sees
 * the new values. Tagging calls go straight to the camera client using the same EventId.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraRecording : ICameraRecording
{
    /// <summary>
    /// Field name of the tag whose text becomes Label when the recording is built from a full
    /// RecordingEvent.
    /// </summary>
    private const String EventCategoryTag = "EventCategory";

    private readonly ICameraContext _cameraContext;
    private readonly CameraThumbnail _thumbnail;

    public event EventHandler? Updated;

    public CameraRecording(RecordingEvent eventDto, ICameraContext cameraContext)
        : this(cameraContext)
    {
        PopulateFromDto(eventDto);
    }

    public CameraRecording(RecordingEventListItem eventDto, ICameraContext cameraContext)
        : this(cameraContext)
    {
        PopulateFromDto(eventDto);
    }

    /// <summary>
    /// Shared by all constructors. The thumbnail object is created once and later only its URL
    /// changes, so a reference taken from Thumbnail stays current across refreshes.
    /// </summary>
    private CameraRecording(ICameraContext cameraContext)
    {
        _cameraContext = cameraContext;
        _thumbnail = new CameraThumbnail(_cameraContext);
    }

    /// <summary>
    /// Sets only EventId and an empty stream list; Label and both times keep their defaults until
    /// filled in. IsPlaceholder is init-only, so it stays true even after RefreshAsync fills in the
    /// details.
    /// </summary>
    public static CameraRecording CreatePlaceholder(String eventId, ICameraContext cameraContext)
    {
        return new CameraRecording(cameraContext)
        {
            EventId = eventId,
            VideoStreams = [],
            IsPlaceholder = true
        };
    }

    private void PopulateFromDto(RecordingEventListItem eventDto)
    {
        EventId = eventDto.Id;
        Label = eventDto.EventCategory;
        StartTime = eventDto.StartTime;
        StopTime = eventDto.StopTime;
        _thumbnail.UpdateUrl(eventDto.Thumbnail);
        VideoStreams = eventDto.Video.Streams.ToCameraStreams();
        // When this runs from a constructor no handler can be attached yet, so only calls from
        // RefreshAsync actually notify anyone.
        Updated?.Invoke(this, EventArgs.Empty);
    }

    private void PopulateFromDto(RecordingEvent eventDto)
    {
        EventId = eventDto.Id;
        // Takes the text of the first tag whose Field is EventCategory; with no tag list or no
        // matching tag, Label becomes empty.
        Label = eventDto.EventTagList?.FirstOrDefault(x => x.Field == EventCategoryTag)?.Text ?? String.Empty;
        StartTime = eventDto.StartTime;
        StopTime = eventDto.StopTime;
        _thumbnail.UpdateUrl(eventDto.Thumbnail);
        VideoStreams = eventDto.Video.Streams.ToCameraStreams();
        Updated?.Invoke(this, EventArgs.Empty);
    }

    public String EventId { get; private set; }
    public String Label { get; private set; }
    public DateTimeOffset? StartTime { get; private set; }
    public DateTimeOffset? StopTime { get; private set; }
    public IReadOnlyList<ICameraStream> VideoStreams { get; private set; }
    public ICameraThumbnail Thumbnail => _thumbnail;
    public Boolean IsPlaceholder { get; private init; }

    public async Task AddTagAsync(String tag, String value, CancellationToken cancellationToken)
    {
        await _cameraContext.Client.AddTagOfDeviceEventAsync(EventId,
            tag,
            new EventTagItemValue
            {
                Text = value
            }, cancellationToken);
    }

    /// <summary>
    /// A separate request from AddTagAsync on the same EventId; nothing here makes callers invoke
    /// it after adding tags.
    /// </summary>
    public async Task FinishTaggingAsync(CancellationToken cancellationToken)
    {
        await _cameraContext.Client.FinishTaggingOfDeviceEventAsync(EventId, cancellationToken);
    }

    public async Task RefreshAsync(CancellationToken cancellationToken)
    {
        // Uses the full-event endpoint, so Label is read from the tag list, as in the
        // RecordingEvent overload.
        var result = await _cameraContext.Client.GetDeviceEventAsync(EventId, cancellationToken);

        PopulateFromDto(result.Result);
    }
}
