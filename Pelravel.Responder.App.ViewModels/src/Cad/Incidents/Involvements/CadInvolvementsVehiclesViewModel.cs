/*
 * Lists the vehicles involved in an incident, sorted by licence plate and then by role. On
 * initialisation it subscribes to the incident's involved-vehicles collection and loads all
 * current values. On every later incident change it resyncs the whole set. The subscription is
 * removed when the incident is destroyed. Each model is keyed by its Key, and the add item opens
 * an empty vehicle dialog under the add-vehicle transaction.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public class CadInvolvementsVehiclesViewModel : CadInvolvementsBaseViewModel<CadInvolvementVehicleViewModel, ICadIncidentInvolvedVehicle>
{
    private readonly IFeatureService _featureService;

    public override string Icon => "IconVehicle";

    public override string NoContentText => Resources.Cad_IncidentsVehiclesNone;

    public CadInvolvementsVehiclesViewModel(ILogger<CadInvolvementsVehiclesViewModel> logger, IUiContext context, ICadFormFactory editingService, IFeatureService featureService)
        : base(logger, context, editingService, m => m.Key, Resources.Cad_AssociatedVehiclesTitle)
    {
        _featureService = featureService;
        // The licence plate is the primary sort key; roles only order vehicles that share the same
        // plate.
        CollectionView.SortDescriptions.Add(new SortDescription("LicensePlate", SortDirection.Ascending));
        CollectionView.SortDescriptions.Add(new SortDescription("Roles", SortDirection.Ascending));
    }

    protected override void InitialiseInvolvements(ICadIncident incident)
    {
        // The handler is attached before the initial load, so a change made after the load is not
        // missed.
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
        // Each row gets the shared context, form factory and current permissions along with its
        // model.
        return new CadInvolvementVehicleViewModel(Context, EditingService, Permissions, model);
    }

    protected override EditIncidentMenuItem CreateAddMenuItem()
    {
        // Uses _incident at creation time, which is why OnCadIncidentDestroyed drops the cached
        // item; the null arguments open the dialog with no existing vehicle.
        return new EditIncidentMenuItem(Context.LoggerFactory.CreateLogger<EditIncidentMenuItem>(), Context, _incident!.Transactions.AddVehicleTransaction,
            Resources.Cad_AddVehicle, () => Context.ShowEditVehicleDialog(_incident, null, null), AddIcon);
    }
}
