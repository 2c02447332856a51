/*
 * The base the program's view models derive from under the name BaseViewModel: property change
 * notification with SetProperty and RaisePropertyChanged, and per-property change subscription,
 * all as ViewModelBase holds them.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class BaseViewModel : ViewModelBase
{
}
