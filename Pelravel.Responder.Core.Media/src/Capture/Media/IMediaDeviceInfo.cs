using System.ComponentModel;

namespace Pelravel.Responder.Core.Media.Capture.Media;

/// <summary>
/// Describes one capture device and announces its property changes through INotifyPropertyChanged.
/// </summary>
public interface IMediaDeviceInfo : INotifyPropertyChanged
{
    string Id { get; }
    string Name { get; }
    bool IsEnabled { get; }
}
