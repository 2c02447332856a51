/*
 * Menu entry that navigates to CameraViewModel and is shown only when IsCarCameraEnabled returns
 * true. Its position in the menu and its shortcut label both come from the feature shortcut
 * service under Shortcut.Camera. UnRegisterShortcut removes the action that RegisterShortcut adds,
 * using the same Shortcut.Camera key.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Camera.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Camera.MenuItems;
public class CameraNavigationMenuItem : NavigationMenuItem<CameraViewModel>
{
    private readonly IFeatureService _featureService;
    private readonly IFeatureShortcutService _featureShortcutService;

    public CameraNavigationMenuItem(ILogger<CameraNavigationMenuItem> logger,
                                    IUiContext uiContext,
                                    IFeatureService featureService,
                                    IFeatureShortcutService featureShortcutService)
        : base(logger,
               uiContext,
               Resources.Camera_MenuLabel,
               "IconCameraVehicle",
               uiContext.NavigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }

    public override bool IsAvailable

        => _featureService.IsCarCameraEnabled();
    public override int Index
        => _featureShortcutService.GetShortcutIndex(Shortcut.Camera);
    public override string? ShortcutLabel
        => _featureShortcutService.GetShortcut(Shortcut.Camera);
    public override void RegisterShortcut()
    {
        // The shortcut's argument is ignored, and pressing the shortcut runs the menu item's own
        // Command, so a shortcut press and a menu click follow one path.
        _featureShortcutService.RegisterShortcutAction(Shortcut.Camera, _ => Command.TryExecute());
    }
    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Camera);
    }
}
