/*
 * Keeps a live collection of media devices, either of one device class or matching one selector
 * string, fed by a Windows DeviceWatcher. StartWatcher builds a watcher from the factory chosen by
 * the subclass constructor and wires its events. The Added, Updated and Removed callbacks apply
 * changes to a DynamicData cache keyed by device id, and subscribers see those changes through
 * ConnectToDevices. Events from a watcher that is not running are ignored, and Dispose detaches
 * the handlers before stopping.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.Core.Media.Capture.Media;
using Windows.Devices.Enumeration;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public abstract class MediaDeviceWatcher : IMediaDeviceMonitorEngine
{
    /// <summary>
    /// Keyed by device id, so a second Added event for the same id replaces the existing entry
    /// instead of duplicating it.
    /// </summary>
    private readonly SourceCache<MediaCaptureDeviceInfo, string> _devices;
    private DeviceWatcher? _watcher;
    /// <summary>
    /// Held as a factory so that each StartWatcher call creates a new watcher.
    /// </summary>
    private readonly Func<DeviceWatcher> _watcherFactory;

    protected MediaDeviceWatcher(DeviceClass deviceClass) : this(() => DeviceInformation.CreateWatcher(deviceClass))
    {
    }

    protected MediaDeviceWatcher(string filter) : this(() => DeviceInformation.CreateWatcher(filter))
    {
    }

    private MediaDeviceWatcher(Func<DeviceWatcher> watcherFactory)
    {
        _watcherFactory = watcherFactory;
        _devices = new SourceCache<MediaCaptureDeviceInfo, string>(x => x.Id);
    }

    // Public Accessors
    public abstract IMediaDeviceInfo GetDefaultDevice();

    // IMediaDeviceMonitorEngine Implementation
    public IEnumerable<IMediaDeviceInfo> Devices => _devices.Items;

    public IObservable<IChangeSet<IMediaDeviceInfo, string>> ConnectToDevices()
    {
        // Casts each entry to the interface type. A subscriber receives the current contents first
        // and then later changes.
        return _devices.Connect().Transform(IMediaDeviceInfo (e) => e);
    }

    public void StartWatcher()
    {
        _watcher = _watcherFactory();
        _watcher.Added += DeviceAdded;
        _watcher.Updated += DeviceUpdated;
        _watcher.Removed += DeviceRemoved;
        _watcher.EnumerationCompleted += CollectionComplete;
        _watcher.Stopped += WatcherStopped;
        _watcher.Start();
    }

    public void StopWatcher()
    {
        var watcher = _watcher; // acquire a copy of the watcher to avoid race conditions with the event handlers

        // Stop is called only in the Started or EnumerationCompleted states; a watcher that was
        // never started, or is already stopping or stopped, is left alone.
        if (IsWatcherStarted(watcher))
        {
            watcher.Stop();
        }
    }

    // IDisposible Implementation
    public void Dispose()
    {
        // Stop the watcher if it is still running.
        if (_watcher != null)
        {
            // unsubscribe event handlers,
            _watcher.Added -= DeviceAdded;
            _watcher.Updated -= DeviceUpdated;
            _watcher.Removed -= DeviceRemoved;
            _watcher.EnumerationCompleted -= CollectionComplete;
            _watcher.Stopped -= WatcherStopped;
            // Runs after the handlers are detached, so late device events and Stopped no longer
            // reach this object. Clearing _watcher then makes a second Dispose do nothing.
            StopWatcher();
            _watcher = null;
        }
    }

    // Implementation Methods
    private void DeviceAdded(DeviceWatcher sender, DeviceInformation deviceInfo)
    {
        // Checks the sending watcher rather than _watcher, so events from a watcher that has
        // stopped are dropped.
        if (IsWatcherStarted(sender))
        {
            _devices.AddOrUpdate(new MediaCaptureDeviceInfo(deviceInfo));
        }
    }

    private void DeviceUpdated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
    {
        if (IsWatcherStarted(sender))
        {
            // Updates for ids not in the cache are ignored. A known entry is changed in place
            // through Update, so the cache itself emits no change for it.
            var deviceUpdatedInfo = _devices.Lookup(deviceInfoUpdate.Id);
            if (deviceUpdatedInfo.HasValue)
            {
                deviceUpdatedInfo.Value.Update(deviceInfoUpdate);
            }
        }
    }

    private void DeviceRemoved(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
    {
        if (IsWatcherStarted(sender))
        {
            _devices.Remove(deviceInfoUpdate.Id);
        }
    }

    private void CollectionComplete(DeviceWatcher sender, object args)
    {
    }

    private void WatcherStopped(DeviceWatcher sender, object args)
    {
    }

    private static bool IsWatcherStarted(DeviceWatcher? watcher)
    {
        // EnumerationCompleted counts as running because the watcher keeps reporting changes after
        // its first enumeration. A null watcher counts as not started.
        return watcher is {Status: DeviceWatcherStatus.Started or DeviceWatcherStatus.EnumerationCompleted};
    }
}
