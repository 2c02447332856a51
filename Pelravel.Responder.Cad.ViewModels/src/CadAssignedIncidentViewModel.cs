/*
 * Represents an incident assigned to a unit, extending the general CAD incident view model with
 * that assignment's dispatch order. Initialize hands the inner incident to the base along with the
 * map context and graphic, then copies the identifier and order from the assignment wrapper.
 * Update re-runs Initialize with the map context and graphic already held.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadAssignedIncidentViewModel :
  CadIncidentViewModel,
  IParameterizedViewModel<IMapContext, IMapGraphic, ICadUnitAssignedIncident>
{
    public CadAssignedIncidentViewModel(IUiContext uiContext,
      ICadService cadService,
      ICurrentUnitUpdateService currentUnitUpdateService,
      CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
      ICadIdentityService cadIdentityService) :
      base(uiContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, cadIdentityService)
    {
    }

    private int _dispatchOrder;
    public int DispatchOrder
    {
        get => _dispatchOrder;
        private set => SetProperty(ref _dispatchOrder, value);
    }

    public void Initialize(IMapContext context, IMapGraphic graphic, ICadUnitAssignedIncident incident)
    {
        base.Initialize(context, graphic, incident.Incident);
        // Set after base.Initialize, so the wrapper's identifier is the value left in place.
        IncidentId = incident.IncidentId;
        DispatchOrder = incident.DispatchOrder;
    }

    public void Update(ICadUnitAssignedIncident incident)
    {
        // Reuses the existing MapContext and Graphic, so this only makes sense after Initialize.
        Initialize(MapContext, Graphic, incident);
    }
}
