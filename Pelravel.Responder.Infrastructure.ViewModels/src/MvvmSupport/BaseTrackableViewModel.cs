/*
 * The base the program's view models derive from under the name BaseTrackableViewModel: property
 * change tracking with TrackProperty, HasPropertyChanges and ResetPropertyChanges, as
 * TrackableViewModelBase holds them.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class BaseTrackableViewModel : TrackableViewModelBase
{
}
