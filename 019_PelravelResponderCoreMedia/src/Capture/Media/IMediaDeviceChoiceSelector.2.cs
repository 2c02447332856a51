using System;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IMediaDeviceChoiceSelector : IDisposable
{
    event EventHandler OnSelectedDeviceChanged;

    ReadOnlyObservableCollection<IMediaDeviceInfo> Devices { get; }
    IMediaDeviceInfo SelectedDevice { get; set; }

    void Initialize(IMediaDeviceMonitor deviceMonitor);
}
