/*
 * Adds a Workspace entry to the main navigation menu. The entry appears only when notes or forms
 * are enabled, and it can be opened with a configurable shortcut whose position and label both
 * come from the shortcut service.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class WorkspaceNavigationMenuItem : NavigationMenuItem<MainViewModel>
{
    public const string IconName = "IconCitation";
    
    private readonly IFeatureService _featureService;
    
    private readonly IFeatureShortcutService _featureShortcutService;
    
    public WorkspaceNavigationMenuItem(INavigationService navigationService, ILogger<WorkspaceNavigationMenuItem> logger, IUiContext uiContext, IFeatureService featureService, IFeatureShortcutService featureShortcutService) 
        : base(logger, uiContext, Resources.Records_WorkspaceTitle, IconName, navigationService)
    {
        _featureService = featureService;
        _featureShortcutService = featureShortcutService;
    }
    
    /// <summary>
    /// The entry is available when any note type other than None is enabled or when forms are
    /// enabled; this is checked each time the property is read.
    /// </summary>
    public override bool IsAvailable => _featureService.GetEnabledNoteType() != NoteType.None || _featureService.IsFormsEnabled();
    
    public override int Index => _featureShortcutService.GetShortcutIndex(Shortcut.Workspace);
    
    public override string ShortcutLabel => _featureShortcutService.GetShortcut(Shortcut.Workspace);

    public override void RegisterShortcut()
    {
        // The shortcut runs this menu item's own Command through TryExecute and ignores the
        // shortcut's argument; UnRegisterShortcut removes the same Shortcut.Workspace binding.
        _featureShortcutService.RegisterShortcutAction(Shortcut.Workspace, _ => Command.TryExecute());
    }
    
    public override void UnRegisterShortcut()
    {
        _featureShortcutService.UnRegisterShortcutAction(Shortcut.Workspace);
    }
}
