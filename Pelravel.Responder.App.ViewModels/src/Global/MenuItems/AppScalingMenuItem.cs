/*
 * Menu entry that shows the app-scale model as its label and binds the zoom-in, zoom-out and
 * reset-zoom shortcuts to that model's commands. The shortcuts are registered on Activate and
 * removed on Deactivate and again on Destroy. Each shortcut action runs only while the entry is
 * enabled, and the entry itself has no click action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Preferences.ViewModels.Scaling;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
    public class AppScalingMenuItem : MainMenuItemViewModel
    {
        private readonly AppScaleViewModel _appScaleViewModel;
        private readonly IFeatureShortcutService _featureShortcutService;

        public AppScalingMenuItem(ILogger<AppScalingMenuItem> logger, IUiContext uiContext, AppScaleViewModel appScaleViewModel, IFeatureShortcutService featureShortcutService)
            : base(logger, uiContext, appScaleViewModel)
        {
            _appScaleViewModel = appScaleViewModel;
            _featureShortcutService = featureShortcutService;
        }

        public override string AutomationId => "MainMenuAppScaling";

        public override void Activate()
        {
            base.Activate();

            // Each shortcut forwards to a method below, so the IsEnabled check also applies to
            // keyboard zooming.
            _featureShortcutService.RegisterShortcutAction(Shortcut.ZoomIn, _ => ZoomIn());
            _featureShortcutService.RegisterShortcutAction(Shortcut.ZoomOut, _ => ZoomOut());
            _featureShortcutService.RegisterShortcutAction(Shortcut.ResetZoom, _ => Reset());
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // All three shortcuts are released here, so an inactive entry no longer reacts to zoom
            // keys.
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomIn);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomOut);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ResetZoom);
        }

        public override void ExecuteCommand() { }

        public void ZoomIn()
        {
            // Shortcuts do nothing while the entry is disabled. TryExecute leaves the decision to
            // run the command to the scale model's command.
            if (IsEnabled)
            {
                _appScaleViewModel.ZoomInCommand.TryExecute();
            }
        }

        public void ZoomOut()
        {
            if (IsEnabled)
            {
                _appScaleViewModel.ZoomOutCommand.TryExecute();
            }
        }

        public void Reset()
        {
            if (IsEnabled)
            {
                _appScaleViewModel.ResetZoomCommand.TryExecute();
            }
        }

        public override void Destroy()
        {
            // Shortcuts are released again on destruction, which covers an item destroyed while
            // still active.
            base.Destroy();
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomIn);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomOut);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ResetZoom);
        }
    }
}
