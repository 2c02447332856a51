/*
 * Menu item whose label is the app scale object itself; while active it binds the zoom-in,
 * zoom-out and reset shortcuts to methods that run the scale object's matching commands. Each of
 * these methods does nothing while the item is disabled. Deactivate and Destroy both unregister
 * all three shortcuts, and choosing the item itself runs nothing.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Scaling;

namespace Pelravel.Responder.App.ViewModels.MenuItems
{
    public class AppScalingMenuItem : MainMenuItemViewModel
    {
        private readonly IAppScaleManager _appScaleManager;
        private readonly IFeatureShortcutService _featureShortcutService;

        public AppScalingMenuItem(ILogger<AppScalingMenuItem> logger, IAppScaleManager appScaleManager,
            IFeatureShortcutService featureShortcutService)
            : base(logger, appScaleManager.AppScale, 1)
        {
            _appScaleManager = appScaleManager;
            _featureShortcutService = featureShortcutService;
        }

        public override void Activate()
        {
            base.Activate();
            // The shortcuts are registered on every activation and removed again in Deactivate, so
            // they only work while the item is active.
            _featureShortcutService.RegisterShortcutAction(Shortcut.ZoomIn, _ => { ZoomIn(); });
            _featureShortcutService.RegisterShortcutAction(Shortcut.ZoomOut, _ => { ZoomOut(); });
            _featureShortcutService.RegisterShortcutAction(Shortcut.ZoomReset, _ => { Reset(); });
        }

        public override void Deactivate()
        {
            base.Deactivate();
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomIn);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomOut);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomReset);
        }

        public override void ExecuteCommand()
        {
        }

        public void ZoomIn()
        {
            // Disabling the menu item also disables the keyboard shortcuts, since they all route
            // through these checks.
            if (!IsEnabled)
            {
                return;
            }

            _appScaleManager.AppScale.ZoomInCommand.TryExecute();
        }

        public void ZoomOut()
        {
            if (!IsEnabled)
            {
                return;
            }

            _appScaleManager.AppScale.ZoomOutCommand.TryExecute();
        }

        public void Reset()
        {
            if (!IsEnabled)
            {
                return;
            }

            _appScaleManager.AppScale.ResetZoomCommand.TryExecute();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Destroy removes the shortcuts as well, so they do not outlive the item when it is
            // destroyed without being deactivated first.
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomIn);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomOut);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.ZoomReset);
        }
    }
}
