/*
 * Hosts the camera screen in a named region that is added to the shared region collection when the
 * view model is built. Destroy removes that region again and also destroys the camera state
 * manager. On navigation the initial view is shown only when the region holds no current view, so
 * coming back keeps the view already there.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Camera.State;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Camera;

public class CameraViewModel : BaseNavigationViewModel
{
    private readonly CameraStateManager _stateManager;
    private IMultiRegion _mainRegion;

    public CameraViewModel(ILogger<CameraViewModel> logger,
        IUiContext uiContext,
        CameraStateManager stateManager) : base(logger, uiContext)
    {
        _stateManager = stateManager;
        // This name must match the one removed in Destroy, or the region stays in the collection.
        _mainRegion = _uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("CameraMainRegion");
    }

    public IMultiRegion MainRegion
    {
        get => _mainRegion;
        private set => SetProperty(ref _mainRegion, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        if (_mainRegion.Current == null)
        {
            _stateManager.DisplayInitialView();
        }
    }

    public override void Destroy()
    {
        _stateManager.Destroy();
        _uiContext.NavigationService.RegionCollection.RemoveRegionByName("CameraMainRegion");
    }
}
