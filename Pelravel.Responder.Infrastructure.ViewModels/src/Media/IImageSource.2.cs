/*
 * Declares a change-notifying image provider that callers register with and unregister from,
 * passing any object as the registrar.
 */
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Media;

public interface IImageSource : INotifyPropertyChanged
{
    object ImageSource { get; }

    void RegisterForImageSource(object registrar);
    void UnRegisterForImageSource(object registrar);
}
