/*
 * Keeps a UI-bound list of media devices in step with a device monitor and maintains a current
 * selection. Initialize connects to the monitor's change stream, moves it onto the UI scheduler
 * and binds it into Devices; after each change set the selection is re-chosen if it is empty or
 * its device has left the list. SelectedDevice raises OnSelectedDeviceChanged, dispatched through
 * the UI context, only when SetProperty reports a change. Dispose ends the subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media
{
    public class MediaDeviceChoiceSelector : ViewModelBase, IMediaDeviceChoiceSelector, IDisposable
    {
        private readonly IUiContext _context;
        /// <summary>
        /// Null until Initialize binds it, so Devices returns null before then.
        /// </summary>
        private ReadOnlyObservableCollection<IMediaDeviceInfo> _devices;
        private IMediaDeviceInfo _selectedDevice;
        private IDisposable _deviceSubscription;
        private IMediaDeviceMonitor _deviceMonitor;

        public event EventHandler OnSelectedDeviceChanged;

        public MediaDeviceChoiceSelector(IUiContext context)
        {
            _context = context;
        }

        public ReadOnlyObservableCollection<IMediaDeviceInfo> Devices => _devices;

        public IMediaDeviceInfo SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                if (SetProperty(ref _selectedDevice, value))
                {
                    RaiseSelectedDeviceChanged();
                }
            }
        }

        public void Initialize(IMediaDeviceMonitor deviceMonitor)
        {
            _deviceMonitor = deviceMonitor;
            // ObserveOn precedes Bind so the collection changes on the UI scheduler; Bind precedes
            // Subscribe, so the handler sees the already updated collection.
            _deviceSubscription = deviceMonitor
                .ConnectToDevices()
                .ObserveOn(_context.DispatchService.Scheduler)
                .Bind(out _devices)
                .Subscribe(OnDevicesCollectionChanged);
        }

        private void OnDevicesCollectionChanged(
            DynamicData.IChangeSet<IMediaDeviceInfo, string> changeSet
        )
        {
            var defaultDeviceId = _deviceMonitor.GetDefaultDevice()?.Id;
            // A selection still present is kept; only a null selection or one whose id is gone
            // triggers a new choice.
            if (SelectedDevice is null || _devices.All(x => x.Id != SelectedDevice.Id))
            {
                // Tries the monitor's default device, then the first enabled device, then any
                // first device; an empty list yields null. Example: A disabled, B enabled, default
                // id absent, so B is chosen.
                var defaultDevice =
                    _devices.FirstOrDefault(x => x.Id == defaultDeviceId)
                    ?? _devices.FirstOrDefault(x => x.IsEnabled)
                    ?? _devices.FirstOrDefault();
                SelectedDevice = defaultDevice;
            }
        }

        /// <summary>
        /// Queued through the dispatch service rather than raised inside the setter.
        /// </summary>
        private void RaiseSelectedDeviceChanged() =>
            _context.DispatchService.InvokeAsync(
                () => OnSelectedDeviceChanged?.Invoke(this, EventArgs.Empty)
            );

        public void Dispose()
        {
            // Only the subscription is released; the monitor is not disposed here.
            _deviceSubscription?.Dispose();
        }
    }
}
