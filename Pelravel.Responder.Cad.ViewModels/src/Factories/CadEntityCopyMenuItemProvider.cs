/*
 * Supplies the menu item that starts a new incident from an existing entity. The item receives a
 * logger, the UI context, the incident creation service and a command. When run, the command asks
 * the entity source for its data and opens the create-incident view with it. Because the source is
 * captured in a lambda, its data is read when the command is invoked, not when the menu item is
 * built.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.MenuItems;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Factories;

public class CadEntityCopyMenuItemProvider : ICadEntityCopyMenuItemProvider
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IUiContext _uiContext;
    private readonly ICadIncidentCreationService _cadIncidentCreationService;

    public CadEntityCopyMenuItemProvider(ILoggerFactory loggerFactory, IUiContext uiContext, 
        ICadIncidentCreationService cadIncidentCreationService)
    {
        _loggerFactory = loggerFactory;
        _uiContext = uiContext;
        _cadIncidentCreationService = cadIncidentCreationService;
    }

    public MenuItemViewModel GetCreateIncidentMenuItem(IEntitySource entitySource)
    {
        return new IncidentCreateAndCopyMenuItem(CreateLogger(), CreateIncidentAndCopyCommand(entitySource), _uiContext, 
            _cadIncidentCreationService);
    }

    private ActionCommand CreateIncidentAndCopyCommand(IEntitySource entitySource)
    {
        return new ActionCommand(() => CreateAndOpenCreateIncident(entitySource));
    }

    private void CreateAndOpenCreateIncident(IEntitySource entitySource)
    {
        _uiContext.ShowCreateIncident(entitySource.GetEntityData());
    }

    private ILogger CreateLogger()
    {
        // The logger category is the MenuItemViewModel type, not this provider.
        return _loggerFactory.CreateLogger(typeof(MenuItemViewModel));
    }
}
