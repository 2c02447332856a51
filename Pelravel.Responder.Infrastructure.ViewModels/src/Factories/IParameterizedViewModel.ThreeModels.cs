/*
 * Three-argument initialization contract; unlike the one- and two-argument forms it also requires
 * IViewModel and INotifyPropertyChanged, and IViewModel already implies the latter.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModel<in TModel1, in TModel2, in TModel3> : IViewModel, INotifyPropertyChanged
{
    void Initialize(TModel1 model1, TModel2 model2, TModel3 model3);
}
