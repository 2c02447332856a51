/*
 * Lists the people involved in an incident, sorted by full name and then by role. On
 * initialisation it subscribes to the incident's involved-people collection and loads all current
 * values. On every later incident change it resyncs the whole set. The subscription is removed
 * when the incident is destroyed. Each model is keyed by its Key, and the add item opens an empty
 * person dialog under the add-person transaction.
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

public class CadInvolvementsPeopleViewModel : CadInvolvementsBaseViewModel<CadInvolvementPersonViewModel, ICadIncidentInvolvedPerson>
{
    private readonly IFeatureService _featureService;

    public override string Icon => "IconContactsPeople";

    public override string NoContentText => Resources.Cad_IncidentsPeopleNone;

    public CadInvolvementsPeopleViewModel(ILogger<CadInvolvementsPeopleViewModel> logger, IUiContext context, ICadFormFactory editingService, IFeatureService featureService)
        : base(logger, context, editingService, m => m.Key, Resources.Cad_AssociatedPersonsTitle)
    {
        _featureService = featureService;
        // Full name is the primary sort key; roles only order people who share the same name.
        CollectionView.SortDescriptions.Add(new SortDescription("FullName", SortDirection.Ascending));
        CollectionView.SortDescriptions.Add(new SortDescription("Roles", SortDirection.Ascending));
    }

    protected override void InitialiseInvolvements(ICadIncident incident)
    {
        // The handler is attached before the initial load, so a change made after the load is not
        // missed.
        incident.InvolvedPeople.CollectionChanged += InvolvementsChanged;
        UpdateAll(incident.InvolvedPeople.Values);
    }

    protected override void UpdateInvolvements(ICadIncident incident)
    {
        UpdateAll(incident.InvolvedPeople.Values);
    }

    protected override void DestroyInvolvements(ICadIncident incident)
    {
        incident.InvolvedPeople.CollectionChanged -= InvolvementsChanged;
    }

    protected override CadInvolvementPersonViewModel CreateInvolvement(ICadIncidentInvolvedPerson model)
    {
        // Each row gets the shared context, form factory and current permissions along with its
        // model.
        return new CadInvolvementPersonViewModel(Context, EditingService, Permissions, model);
    }

    protected override EditIncidentMenuItem CreateAddMenuItem()
    {
        // Uses _incident at creation time, which is why OnCadIncidentDestroyed drops the cached
        // item; the null arguments open the dialog with no existing person.
        return new EditIncidentMenuItem(Context.LoggerFactory.CreateLogger<EditIncidentMenuItem>(), Context, _incident!.Transactions.AddPersonTransaction,
            Resources.Cad_AddPerson, () => Context.ShowEditPersonDialog(_incident, null, null), AddIcon);
    }
}
