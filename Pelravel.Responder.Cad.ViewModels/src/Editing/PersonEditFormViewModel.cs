/*
 * Drives the dialog for adding or updating a person involved in an incident. On navigation it
 * decides between add and update from the "Model" parameter, sets the title and builds the person
 * form. On submit it converts the form to a Subject, runs the matching incident transaction and
 * asks the details view to show the person. It then lets the base class finish before opening an
 * optional follow-up entity search.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class PersonEditFormViewModel : BaseEditIncidentFormDialogViewModel<ICadInvolvedPersonForm, Subject>
{
    public PersonEditFormViewModel(
        ILogger<PersonEditFormViewModel> logger,
        IFormViewModelContext formViewModelContext,
        ICadFormFactory editingService)
        : base(logger, formViewModelContext, editingService)
    {
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Base handling runs first; the lines below then read Incident and FormFactory.
        base.OnNavigatedTo(region, p);

        ICadIncidentInvolvedPerson updatingPerson = p.Get<ICadIncidentInvolvedPerson>("Model");
        // A missing or null "Model" parameter means a new person is being added.
        IsNew = updatingPerson == null;

        Title = IsNew
            ? Resources.Cad_AddPerson.ToTitleCase()
            : Resources.Cad_UpdatePerson.ToTitleCase();

        Initialise(FormFactory.CreatePersonForm(Incident, updatingPerson), true, true);
    }

    protected override IEnumerable<IField> GetFormFields(ICadInvolvedPersonForm form)
    {
        return form.Children;
    }

    protected override void OnSubmit()
    {
        // Serialises CAD Person form to a GatewayClient Person object
        Subject person = Form.ToDto();

        if (IsNew)
        {
            Incident.Transactions.AddPersonTransaction.Execute(
                person);
        }
        else
        {
            // Update transactions are looked up per person by key, so the DTO's Key must identify
            // an existing involved person.
            Incident.Transactions.UpdatePersonTransactions.GetTransaction(person.Key).Execute(person);
        }

        // Published after the transaction so the details view can switch to the associated persons
        // tab and select this person by key.
        Context.UiContext.Messenger.Publish(new SelectDetailTabMessage
        {
            Incident = Incident, Title = Resources.Cad_AssociatedPersonsTitle, ItemId = person.Key
        });

        base.OnSubmit();

        // Checked only after base.OnSubmit; a null result means no follow-up search dialog opens.
        IEntityData entityData = Form.GetEntityDataForPostCreationSearch();
        if (entityData is not null)
        {
            Context.UiContext.OpenCadEntityQueryDialog(entityData);
        }
    }
}
