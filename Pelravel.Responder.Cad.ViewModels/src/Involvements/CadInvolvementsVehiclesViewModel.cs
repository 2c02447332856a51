/*
 * Lists the vehicles involved in an incident as vehicle view models, keyed by each model's Key and
 * sorted by licence plate and then by roles. Initialising hooks the incident's involved-vehicles
 * collection-changed event and loads every current vehicle. Updating reloads the full set, and
 * destroying unhooks the event. Both must be called with the same incident so no handler is left
 * on its collection. New vehicle view models receive the context, form factory, feature service,
 * current incident and previous-incident flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public class CadInvolvementsVehiclesViewModel : CadInvolvementsBaseViewModel<CadInvolvementVehicleViewModel, ICadIncidentInvolvedVehicle>
{
    private readonly IFeatureService _featureService;

    public CadInvolvementsVehiclesViewModel(ILogger<CadInvolvementsVehiclesViewModel> logger, IUiContext context, 
        ICadFormFactory editingService, IFeatureService featureService)
        : base(logger, context, editingService, m => m.Key, Resources.Cad_AssociatedVehiclesTitle)
    {
        _featureService = featureService;
        
        // The plate is the primary sort key, and roles order only vehicles that share a plate.
        CollectionView.SortDescriptions.Add(new SortDescription(nameof(CadInvolvementVehicleViewModel.LicensePlate), SortDirection.Ascending));
        CollectionView.SortDescriptions.Add(new SortDescription(nameof(CadInvolvementVehicleViewModel.Roles), SortDirection.Ascending));
    }
    #region Overridden Methods

    public override string Icon { get => "IconVehicle"; }

    protected override void InitialiseInvolvements(ICadIncident incident)
    {
        // Paired with the unsubscribe in DestroyInvolvements, which must be given the same
        // incident.
        incident.InvolvedVehicles.CollectionChanged += InvolvementsChanged;
        UpdateAll(incident.InvolvedVehicles.Values);
    }

    protected override void UpdateInvolvements(ICadIncident incident)
    {
        UpdateAll(incident.InvolvedVehicles.Values);
    }

    protected override void DestroyInvolvements(ICadIncident incident)
    {
        incident.InvolvedVehicles.CollectionChanged -= InvolvementsChanged;
    }

    protected override CadInvolvementVehicleViewModel CreateInvolvement(ICadIncidentInvolvedVehicle model)
    {
        return new(Context, EditingService, _featureService, _incident, model, IsPreviousIncident);
    }

    protected override EditIncidentMenuItem CreateAddMenuItem()
    {
        // Tied to the incident's add-vehicle transaction. Invoking it opens the vehicle editor
        // with only the incident, for a new entry.
        return new EditIncidentMenuItem(null, Context, _incident.Transactions.AddVehicleTransaction, 
            Resources.Cad_AddVehicle, () => Context.ShowEditVehicleDialog(_incident), AddIcon);
    }

    public override string NoContentText { get =>Resources.Cad_IncidentsVehiclesNone; }
    #endregion
}
