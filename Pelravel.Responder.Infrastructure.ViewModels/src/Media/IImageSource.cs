/*
 * Exposes an object-typed ImageSource with change notification; callers register and unregister
 * themselves, passing any object as registrar.
 */
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Media;
public interface IImageSource : INotifyPropertyChanged
{
    object? ImageSource { get; }

    void RegisterForImageSource(object registrar);
    void UnRegisterForImageSource(object registrar);
}
