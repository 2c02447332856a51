/*
 * Lists the people involved in an incident as person view models, keyed by each model's Key and
 * sorted by full name and then by roles. Initialising subscribes to changes in the incident's
 * involved-people collection and loads every current person. Updating reloads them all, and
 * destroying unsubscribes. Initialise and destroy must be called in pairs on the same incident, or
 * its collection keeps a handler pointing at this view model. Each person view model is built from
 * the context, form factory, feature service, current incident and previous-incident flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public class CadInvolvementsPeopleViewModel : CadInvolvementsBaseViewModel<CadInvolvementPersonViewModel, ICadIncidentInvolvedPerson>
{
    private readonly IFeatureService _featureService;

    public CadInvolvementsPeopleViewModel(ILogger<CadInvolvementsPeopleViewModel> logger, IUiContext context, 
        ICadFormFactory editingService, IFeatureService featureService)
        : base(logger, context, editingService, m => m.Key, Resources.Cad_AssociatedPersonsTitle)
    {
        _featureService = featureService;
        
        // Sort keys apply in the order they are added, so full name comes first and roles only
        // break ties.
        CollectionView.SortDescriptions.Add(new SortDescription(nameof(CadInvolvementPersonViewModel.FullName), SortDirection.Ascending));
        CollectionView.SortDescriptions.Add(new SortDescription(nameof(CadInvolvementPersonViewModel.Roles), SortDirection.Ascending));
    }
    #region Overridden Methods

    public override string Icon { get => "IconContactsPeople"; }

    protected override void InitialiseInvolvements(ICadIncident incident)
    {
        // This handler must be removed with the same incident in DestroyInvolvements.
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
        return new(Context, EditingService, _featureService, _incident, model, IsPreviousIncident);
    }

    protected override EditIncidentMenuItem CreateAddMenuItem()
    {
        // Tied to the incident's add-person transaction. Invoking it opens the person editor for
        // the incident with no existing person.
        return new EditIncidentMenuItem(null, Context, _incident.Transactions.AddPersonTransaction, 
            Resources.Cad_AddPerson, () => Context.ShowEditPersonDialog(_incident), AddIcon);
    }

    public override string NoContentText { get =>Resources.Cad_IncidentsPeopleNone; }
    #endregion
}
