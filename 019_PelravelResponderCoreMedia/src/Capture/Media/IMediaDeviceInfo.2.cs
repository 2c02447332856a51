using System.ComponentModel;
namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IMediaDeviceInfo : INotifyPropertyChanged
{
    string Id { get; }
    string Name { get; }
    bool IsEnabled { get; }
}
