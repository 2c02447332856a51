using System;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Media.Capture.Media;

/// <summary>
/// Holds the device list from the monitor passed to Initialize, together with the chosen device,
/// and raises OnSelectedDeviceChanged when that choice changes.
/// </summary>
public interface IMediaDeviceChoiceSelector : IDisposable
{
    public event EventHandler? OnSelectedDeviceChanged;
    void Initialize(IMediaDeviceMonitor deviceMonitor);
    public ReadOnlyObservableCollection<IMediaDeviceInfo> Devices { get; }
    public IMediaDeviceInfo? SelectedDevice { get; set; }
}
