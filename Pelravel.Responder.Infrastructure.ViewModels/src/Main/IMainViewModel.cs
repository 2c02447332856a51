/*
 * Marks the view model of the main page, the one shown in the root region once the user is fully
 * signed in.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Main;

public interface IMainViewModel : IViewModel
{
}
