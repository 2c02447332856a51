/*
 * Adds an entry to the create menu for making a new note, shown only while notes are enabled.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.MenuItems;

public class NotesCreateMenuItem  : CreateMenuItem
{
    private const string GroupIcon = "IconNote";
    
    private readonly IFeatureService _featureService;
    
    /// <summary>
    /// The item always sits at index 0 within the create menu.
    /// </summary>
    public NotesCreateMenuItem(ILogger<NotesCreateMenuItem> logger, IUiContext uiContext, IFeatureService featureService) 
        : base(logger, Resources.Notes_AddNoteMenuItem, 0, uiContext)
    {
        _featureService = featureService;
    }
    
    public override bool IsVisible => _featureService.IsNotesEnabled();

    /// <summary>
    /// A new group object is built each time this is read, pairing the note icon with the notes
    /// heading.
    /// </summary>
    public override CreateMenuItemGroup Group => new CreateMenuItemGroup(GroupIcon, Resources.Notes_Notes);
    
    /// <summary>
    /// Starts navigation to a new-note view; the returned navigation task is not awaited.
    /// </summary>
    public override void Create() => UiContext.NavigationService.NavigateNoteNewAsync();
}
