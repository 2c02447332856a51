namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

/// <summary>
/// Interface to describe a viewmodel which needs to know when it is visible (i.e. loaded) in the view hierarchy
/// </summary>
public interface ITrackIsLoaded
{
    public void OnLoadedInView()
    {
    }

    public void OnUnloadedInView()
    {
    }
}
