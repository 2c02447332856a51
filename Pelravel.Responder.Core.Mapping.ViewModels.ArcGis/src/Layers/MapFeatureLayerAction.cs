/*
 * Map toolbar action that opens the feature-layer selection dialog for the map controller it was
 * given. Its visibility combines a locally held flag with whether the feature service reports the
 * layer feature as enabled. The command can only execute while that feature is enabled. Initialize
 * must supply the controller before the command runs, because the dialog receives whatever
 * controller is stored.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public class MapFeatureLayerAction : ViewModelBase, IMapFeatureLayerAction, IParameterized<IMapController>
{
    private readonly IFeatureService _featureService;
    private readonly IUiContext _uiContext;
    private ActionCommand _setLayersCommand;
    private IMapController _controller;
    private bool _isVisible;

    public MapFeatureLayerAction(IFeatureService featureService, IUiContext uiContext)
    {
        _featureService = featureService;
        _uiContext = uiContext;
        _isVisible = true;
    }
    
    public void Initialize(IMapController controller)
    {
        _controller = controller;
    }

    public bool IsVisible
    {
        // Setting true does not make this read true while the feature is unavailable.
        get => _isVisible && IsAvailable;
        set => SetProperty(ref _isVisible, value);
    }
    public bool IsAvailable => _featureService.IsUwmLayersEnabled();

    public ActionCommand SetLayersCommand =>
        _setLayersCommand ??= new ActionCommand(SetLayers, () => IsAvailable);

    void SetLayers()
    {
        _uiContext.OpenSetFeatureLayersDialog(_controller);
    }
}
