/*
 * A dialog for adding or updating an involved person on an incident. On navigation it treats a
 * missing "Model" person as an add, sets a title-cased title, and builds the form through the form
 * factory. Submitting converts the form to a Subject, runs either the incident's add transaction
 * or the update transaction found by the subject's key, and publishes a message to open that
 * person's detail. It then runs the base submit and, when the form yields entity data, opens a CAD
 * entity query dialog for it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class PersonEditFormViewModel : BaseEditIncidentFormDialogViewModel<ICadInvolvedPersonForm, Subject> {
    public PersonEditFormViewModel(ILogger<PersonEditFormViewModel> logger, IFormViewModelContext formViewModelContext, ICadFormFactory editingService) : base(
        logger, formViewModelContext, editingService) {
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p) {
        base.OnNavigatedTo(region, p);

        var cadPersonToEdit = p.Get<ICadIncidentInvolvedPerson>("Model");
        // A null model selects add mode, which drives both the title and the submit branch.
        IsNew = cadPersonToEdit == null;

        Title = IsNew
            ? TextUtil.ToTitleCase(Properties.Resources.Cad_AddPerson)
            : TextUtil.ToTitleCase(Properties.Resources.Cad_UpdatePerson);

        // Incident is read only after base.OnNavigatedTo has run, and cadPersonToEdit is null when
        // adding.
        var personForm = FormFactory.CreatePersonForm(
            Incident,
            cadPersonToEdit);

        Initialise(personForm, true, true);
    }

    protected override IEnumerable<IField> GetFormFields(ICadInvolvedPersonForm form) {
        return form.Children;
    }

    protected override void OnSubmit() {
        var subject = Form.ToDto();

        // An update looks up a transaction by the key that ToDto produced, so that key must
        // identify the person being edited.
        if (IsNew)
            Incident.Transactions.AddPersonTransaction.Execute(subject);
        else
            Incident.Transactions.UpdatePersonTransactions.GetTransaction(subject.Key).Execute(subject);

        // The message carries the subject's key so that the detail shown is this person's, and it
        // is published before base.OnSubmit runs.
        Context.UiContext.Messenger.Publish(new OpenIncidentDetailDialogMessage {
            Incident = Incident,
            DetailType = DetailType.Person,
            ItemId = subject.Key
        });
        
        base.OnSubmit();

        // The form is read again after base.OnSubmit; a null result means no entity query dialog
        // is opened.
        var dataToSearch = Form.GetEntityDataForPostCreationSearch();
        if (dataToSearch != null)
            Context.UiContext.OpenCadEntityQueryDialog(dataToSearch);
    }
}
