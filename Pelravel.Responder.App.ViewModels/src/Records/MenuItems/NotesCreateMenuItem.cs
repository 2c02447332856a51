/*
 * Create-menu entry for a new note. It is visible whenever a note type other than None is enabled,
 * and its group label switches between notes and collections based on the feature service. Create
 * starts the new-note navigation without awaiting it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class NotesCreateMenuItem : CreateMenuItem
{
    private IFeatureService _featureService;
    private readonly string _groupIcon;

    public NotesCreateMenuItem(ILogger<NotesCreateMenuItem> logger, IUiContext uiContext, IFeatureService featureService)
        : base(logger, featureService.ChooseNote(Resources.Notes_AddNoteMenuItem, Resources.Notes_AddCollectionMenuItem), 0, uiContext)
    {
        _featureService = featureService;
        _groupIcon = featureService.GetNoteIconName();
    }

    public override bool IsVisible => _featureService.GetEnabledNoteType() != NoteType.None;
    
    /// <summary>
    /// A new group object is built on every read, so its label follows the current feature
    /// settings.
    /// </summary>
    public override CreateMenuItemGroup? Group => new(_groupIcon, _featureService.ChooseNote(Resources.Notes_Notes, Resources.Notes_Collections));

    public override void Create()
    {
        UiContext.NavigationService.NavigateNoteNewAsync();
    }
}
