/*
 * Four-argument initialization contract; like the three-argument form it requires IViewModel, so
 * every implementer also offers per-property change registration.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModel<in TModel1, in TModel2, in TModel3, in TModel4> : IViewModel, INotifyPropertyChanged
{
    void Initialize(TModel1 model1, TModel2 model2, TModel3 model3, TModel4 model4);
}
