/*
 * Generic factory contract that builds a T from one parameter of type W.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public interface IViewModelFactory<T, W>
    {
        T CreateViewModel(W param);
    }
}
