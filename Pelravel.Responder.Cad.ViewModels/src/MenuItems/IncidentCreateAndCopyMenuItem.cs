/*
 * Defines a new-incident menu item whose visibility follows the creation service's
 * CanCreateIncident. It listens to StateChanged and re-raises IsVisible on the UI dispatcher. The
 * command is supplied by the caller, so what happens on selection is decided outside this class.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.MenuItems;

public class IncidentCreateAndCopyMenuItem : MenuItemViewModel
{
    private readonly IUiContext _uiContext;
    private readonly ICadIncidentCreationService _incidentCreationService;

    public IncidentCreateAndCopyMenuItem(ILogger logger, ActionCommand command, IUiContext uiContext, ICadIncidentCreationService incidentCreationService) 
        : base(logger, Resources.Cad_NewIncident, command, null, 0, null, false, false, true)
    {
        _uiContext = uiContext;
        _incidentCreationService = incidentCreationService;
        _incidentCreationService.StateChanged += IncidentCreationServiceOnStateChanged;
    }

    public override bool IsVisible => _incidentCreationService.CanCreateIncident;

    private void IncidentCreationServiceOnStateChanged(object sender, EventArgs e)
    {
        // StateChanged may be raised off the UI thread, so the notification is dispatched to it.
        _uiContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsVisible)));
    }

    public override void Destroy()
    {
        base.Destroy();
        // Unsubscribing stops the service from holding this item and notifying it after it is
        // destroyed.
        _incidentCreationService.StateChanged -= IncidentCreationServiceOnStateChanged;
    }
}
