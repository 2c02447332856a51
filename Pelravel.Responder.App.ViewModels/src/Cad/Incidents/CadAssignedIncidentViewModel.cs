/*
 * Extends the incident view model with the assigned incident's dispatch order and a sort key that
 * combines it with the relationship. Initialize hands the wrapped incident to the base
 * initializer, then copies the identifier and dispatch order. Update repeats this with the stored
 * map context, graphic and navigation context, so Initialize must have run first. Whenever the
 * base refreshes incident values, MyIncidentSortOrder is announced again because it has no setter
 * of its own.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

public class CadAssignedIncidentViewModel : CadIncidentViewModel,
    IParameterizedViewModel<IMapContext, IMapGraphic, ICadUnitAssignedIncident, INavigationContext>
{
    private int _dispatchOrder;


    public CadAssignedIncidentViewModel(ILogger<CadAssignedIncidentViewModel> logger,
        IUiContext uiContext, ICadService cadService, ICurrentUnitUpdateService currentUnitUpdateService, 
        CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits, ICadIdentityService cadIdentityService,
        IMappingPermissions mappingPermissions) :
        base(logger, uiContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, cadIdentityService, 
            mappingPermissions)
    {
    }

    public int DispatchOrder
    {
        get => _dispatchOrder;
        private set => SetProperty(ref _dispatchOrder, value);
    }

    /// <summary>
    /// The relationship's enum value is added to the dispatch order; for example, a relationship
    /// value of 10 and dispatch order 2 give 12, so relationships spaced further apart than any
    /// dispatch order keep incidents grouped.
    /// </summary>
    public int MyIncidentSortOrder => (int)Relationship + DispatchOrder;
    
    #region Public Functions

    public void Initialize(IMapContext context, IMapGraphic graphic, ICadUnitAssignedIncident incident, 
        INavigationContext navigationContext)
    {
        base.Initialize(context, graphic, incident.Incident, navigationContext);

        IncidentId = incident.IncidentId;
        DispatchOrder = incident.DispatchOrder;
        RaisePropertyChanged(nameof(MyIncidentSortOrder));
    }

    public void Update(ICadUnitAssignedIncident incident)
    {
        Initialize(MapContext, Graphic, incident, NavigationContext);
    }
    #endregion

    protected override void SetIncidentValues()
    {
        base.SetIncidentValues();
        RaisePropertyChanged(nameof(MyIncidentSortOrder));
    }
}
