/*
 * Base view-model contract with per-property change subscription, plus a single-argument factory
 * that maps a parameter of type W to a view model of type T.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IViewModel : INotifyPropertyChanged
{
    void RegisterPropertyChangeEvent(string propertyName, PropertyChangedEventHandler handler);
    void RemovePropertyChangeEvent(string propertyName, PropertyChangedEventHandler handler);
}

public interface IViewModelFactory<T, W>
{
    T CreateViewModel(W param);
}
