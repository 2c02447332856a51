/*
 * Single hook that receives the region involved when navigating back.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IRetainingNavigationAware
{
    void OnNavigatedBack(IRegion region);
}
