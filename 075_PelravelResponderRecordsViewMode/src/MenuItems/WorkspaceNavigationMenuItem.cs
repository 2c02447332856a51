using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.MenuItems;

public class WorkspaceNavigationMenuItem : NavigationMenuItem<MainViewModel>
{
    public const string IconName = "IconCitation";
    
    private readonly IFeatureService _featureService;
    
    private readonly IFeatureShortcutService _featureShortcutService;
    
    public WorkspaceNavigationMenuItem(INavigationService navigationService, ILogger<WorkspaceNavigationMenuItem> logger, IFeatureService featureService, IFeatureShortcutService featureShortcutService) 
        : base(logger, Resources.Records_WorkspaceTitle, IconName, navigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }
    
    public override bool IsAvailable => _featureService.IsNotesEnabled() || _featureService.IsFormsEnabled();
    
    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.WorkspaceMenu);
    
    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.WorkspaceMenu);

    public override void RegisterShortcut()
    {
        _featureShortcutService.RegisterShortcutAction(Shortcut.WorkspaceMenu, _ => Command.TryExecute());
    }
    
    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.WorkspaceMenu);
    }
}
