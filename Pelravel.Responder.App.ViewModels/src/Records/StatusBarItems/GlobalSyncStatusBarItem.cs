/*
 * Places the global sync summary in the right side of the status bar.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Records.StatusBarItems;

public class GlobalSyncStatusBarItem : StatusBarItemViewModel
{
    private readonly IFeatureService _featureService;

    public GlobalSyncStatusBarItem(ILogger<GlobalSyncStatusBarItem> logger, IUiContext uiContext, IGlobalSyncViewModel globalSync, IFeatureService featureService)
        : base(30, StatusBarPosition.Right, logger, uiContext, true)
    {
        _featureService = featureService;
        GlobalSync = globalSync;
    }

    public IGlobalSyncViewModel GlobalSync { get; }

    /// <summary>
    /// Shown only when forms are enabled or when some note type other than None is enabled; with
    /// both off, the item is unavailable.
    /// </summary>
    public override bool IsAvailable()
    {
        return _featureService.IsFormsEnabled() || _featureService.GetEnabledNoteType() != NoteType.None;
    }
}
