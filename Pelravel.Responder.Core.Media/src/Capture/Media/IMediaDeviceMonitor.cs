/*
 * Watches capture devices. ConnectToDevices streams DynamicData change sets keyed by string,
 * alongside a snapshot of the devices and a default device.
 */
using DynamicData;
using System;
using System.Collections.Generic;
namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IMediaDeviceMonitor : IDisposable
{
    IEnumerable<IMediaDeviceInfo> Devices { get; }
    IObservable<IChangeSet<IMediaDeviceInfo, string>> ConnectToDevices();
    IMediaDeviceInfo? GetDefaultDevice();
}
