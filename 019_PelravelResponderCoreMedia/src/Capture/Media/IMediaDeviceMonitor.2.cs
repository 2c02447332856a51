using DynamicData;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IMediaDeviceMonitor : IDisposable
{
    IEnumerable<IMediaDeviceInfo> Devices { get; }
    IObservable<IChangeSet<IMediaDeviceInfo, string>> ConnectToDevices();
    IMediaDeviceInfo GetDefaultDevice();
}
