/*
 * Defines the CAD entry in the create menu, which opens the incident-creation UI. Visibility
 * tracks the creation service's CanCreateIncident, and a change is re-announced on the UI
 * dispatcher whenever the service raises StateChanged.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.MenuItems;

public class IncidentCreateMenuItem : CreateMenuItem
{
    private readonly ICadIncidentCreationService _incidentCreationService;

    public IncidentCreateMenuItem(ILogger<IncidentCreateMenuItem> logger, IUiContext uiContext, ICadIncidentCreationService incidentCreationService) 
        : base(logger, Resources.Cad_CreateIncident, 0, uiContext)
    {
        _incidentCreationService = incidentCreationService;
        _incidentCreationService.StateChanged += IncidentCreationServiceOnStateChanged;
    }

    private void IncidentCreationServiceOnStateChanged(object sender, EventArgs e)
    {
        UiContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsVisible)));
    }

    public override bool IsVisible => _incidentCreationService.CanCreateIncident;

    /// <summary>
    /// A new group object is returned on each read.
    /// </summary>
    public override CreateMenuItemGroup Group => new CreateMenuItemGroup("IconPriorityDiagnostic", Resources.Cad_CAD);
        
    public override void Create()
    {
        // The flag is re-checked at call time because the state may have changed since IsVisible
        // was last announced. When creation is not allowed, the call does nothing.
        if (_incidentCreationService.CanCreateIncident)
        {
            UiContext.ShowCreateIncident();
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // Detaches from the service so that it no longer notifies this item after destruction.
        _incidentCreationService.StateChanged -= IncidentCreationServiceOnStateChanged;
    }
}
