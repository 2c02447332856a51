/*
 * Keeps a DynamicData cache of the active camera's recordings, keyed by EventId, plus a flag for
 * whether the camera is recording, and updates both from camera notifications. InitializeAsync
 * sets the flag from device state and then pages in the full recording list. After that,
 * notifications insert placeholders, fetch finished summaries, reload the list or delete entries.
 * Consumers watch changes through ConnectToRecordings and the two events. UnloadAsync stops any
 * active recording, then empties the cache and clears the flag.
 */
using DynamicData;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Infrastructure.Util.Collections;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraRecordingService : ICameraRecordingService
{
    /// <summary>
    /// Page size for GetDeviceEventsAsync; a page shorter than this ends paging.
    /// </summary>
    private const Int32 RecordingBatchSize = 10;

    /// <summary>
    /// Guards _isRecording and the RecordingCount read.
    /// </summary>
    private readonly Object _recordingLock = new();

    /// <summary>
    /// Keyed by EventId, so a placeholder and the full recording for the same event replace each
    /// other rather than both being kept.
    /// </summary>
    private readonly SourceCache<ICameraRecording, String> _recordings = new(d => d.EventId);

    private readonly ICameraContext _cameraContext;
    private readonly ICameraDeviceService _deviceService;
    private readonly ILogger<CameraRecordingService> _logger;

    private Boolean _isRecording;

    public event EventHandler<String>? NewRecordingReceived;
    public event EventHandler? RecordingStatusChanged;

    public CameraRecordingService(ICameraContext cameraContext, ICameraDeviceService cameraDeviceService)
    {
        _cameraContext = cameraContext;
        _deviceService = cameraDeviceService;
        _logger = _cameraContext.LoggerFactory.CreateLogger<CameraRecordingService>();
    }

    public Int32 RecordingCount
    {
        get
        {
            lock (_recordingLock)
            {
                return _recordings.Count;
            }
        }
    }

    public Boolean IsRecording
    {
        get
        {
            lock (_recordingLock)
            {
                return _isRecording;
            }
        }
    }

    internal void NotifyEventUpdated(DeviceNotificationEventUpdated eventUpdatedNotification)
    {
        var eventId = eventUpdatedNotification.Data.EventId;
        _logger.LogInformation("Processing event updated notification: eventId: {eventId}", eventId);

        // If the cache already holds a full recording for this id, the placeholder replaces it
        // until a later summary or reload brings the details back.
        AddPlaceholderRecording(eventId);

        // Raised after the placeholder is in the cache, so handlers can already find it by its id.
        NewRecordingReceived?.Invoke(this, eventUpdatedNotification.Data.EventId);
    }

    internal async Task NotifyEventListUpdatedAsync(DeviceNotificationEventsListUpdated notification, CancellationToken cancellationToken)
    {
        var eventId = notification.Data.EventId;
        var action = notification.Data.Action;

        _logger.LogInformation("Processing event list updated notification: action: {action}, event ID: {eventId}", action, eventId);

        // Actions other than these three are ignored.
        switch (action)
        {
            // Fetches the full event and stores it under the same key, replacing any placeholder
            // added by NotifyEventUpdated.
            case DeviceNotificationEventsListUpdatedDataAction.EventSummaryReady:
                _logger.LogInformation("Fetching event details for Event ID: {eventId}", eventId);

                var result = await _cameraContext.Client.GetDeviceEventAsync(eventId, cancellationToken);
                var recording = new CameraRecording(result.Result, _cameraContext);

                _logger.LogInformation("Added recording: Event ID: {eventId}, start time: {startTime}, stop time: {stopTime}", 
                    eventId, recording.StartTime, recording.StopTime);

                _recordings.AddOrUpdate(recording);

                break;

            case DeviceNotificationEventsListUpdatedDataAction.ListUpdateRequired:

                _logger.LogInformation("Reloading recordings");

                await LoadRecordingsAsync(cancellationToken);

                break;

            case DeviceNotificationEventsListUpdatedDataAction.EventDeleteReady:

                _logger.LogInformation("Deleting event ID: {eventId} from recordings", eventId);

                _recordings.Remove(eventId);

                break;
        }
    }

    internal void NotifyRecordingStatusUpdate(WSNotificationRecordingStatusUpdate update)
    {
        UpdateIsRecording(update.Data);
    }

    /// <summary>
    /// DynamicData's Connect first emits the current contents, then each later change.
    /// </summary>
    public IObservable<IChangeSet<ICameraRecording, String>> ConnectToRecordings() => _recordings.Connect();

    internal async Task InitializeAsync(CancellationToken cancellationToken)
    {
        // The flag is set before loading, so IsRecording is correct even if loading the list
        // fails.
        InitializeState();

        await LoadRecordingsAsync(cancellationToken);
    }

    private void InitializeState()
    {
        UpdateIsRecording(_deviceService.ActiveDevice.State.IsRecording);
    }

    public async Task LoadRecordingsAsync(CancellationToken cancellationToken)
    {
        // Filled completely before the cache is touched, so the cache is not updated until every
        // page has arrived.
        var recordings = new Dictionary<String, ICameraRecording>();

        var complete = false;
        var offset = 0;

        while (!complete)
        {
            _logger.LogInformation("Requesting recordings: offset: {offset}, count {count}", offset, RecordingBatchSize);

            // If ActiveDevice is null, a null device id is passed here.
            var response = await _cameraContext.Client.GetDeviceEventsAsync(_deviceService.ActiveDevice?.Id, RecordingBatchSize.ToString(), offset.ToString(), cancellationToken);
            var list = response.Result;
            var receivedCount = list.Data.Count;

            _logger.LogInformation("Received batch of recordings: batchCount: {receivedCount}, responseTotalCount: {totalCount}", 
                receivedCount, list.TotalEventsCount);

            // Example: with 23 recordings the pages hold 10, 10 and 3, so offsets 0, 10 and 20 are
            // requested and the page of 3 ends the loop. With exactly 20 recordings, the request
            // at offset 20 returns 0 and ends it. TotalEventsCount is only logged.
            complete = list.Data.Count < RecordingBatchSize;

            // If the same event id appears on two pages, the later entry replaces the earlier one.
            list.Data
                .Select(e => new CameraRecording(e, _cameraContext))
                .ToList()
                .ForEach(b => recordings[b.EventId] = b);

            offset += RecordingBatchSize;
        }

        // Save off any placeholders that may have been added before or during the load.
        var placeholders = _recordings.Items.Where(x => x.IsPlaceholder).ToList();

        // A saved placeholder is kept only if the loaded list lacks its id, so a fetched recording
        // always wins over a placeholder.
        placeholders.ForEach(p => recordings.TryAdd(p.EventId, p));

        _recordings.AddRemoveOrUpdate(recordings.Values, null!);
    }

    private void AddPlaceholderRecording(String eventId)
    {
        var recording = CameraRecording.CreatePlaceholder(eventId, _cameraContext);

        _recordings.AddOrUpdate(recording);
    }

    private void UpdateIsRecording(Boolean newValue)
    {
        var notify = false;

        lock (_recordingLock)
        {
            // Equal values do nothing, so RecordingStatusChanged fires only on a real change.
            if (!Object.Equals(_isRecording, newValue))
            {
                _isRecording = newValue;
                notify = true;
            }
        }

        // Raised after the lock is released, so handlers do not run while holding _recordingLock.
        if (notify)
        {
            RecordingStatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    internal async Task UnloadAsync()
    {
        try
        {
            // Tries to stop recording only when a device is still active. Any failure is logged
            // and does not skip the cleanup below.
            if (IsRecording)
            {
                var device = _deviceService.ActiveDevice;

                if (device is not null)
                {
                    // CancellationToken.None means this stop request cannot be cancelled.
                    await device.StopRecordingAsync(CancellationToken.None);
                }
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error unloading the recording service.");
        }
        finally
        {
            // Runs even after a failed stop, so the cache is always emptied and the flag reset;
            // this raises RecordingStatusChanged if the flag was true.
            _recordings.Clear();
            UpdateIsRecording(false);
        }
    }
}
