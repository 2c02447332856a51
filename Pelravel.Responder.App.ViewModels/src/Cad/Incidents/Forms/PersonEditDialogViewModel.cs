/*
 * Drives the dialog that either adds a person to an incident or updates one already involved. When
 * shown, it reads the person from the navigation parameters, treats a missing one as a new entry,
 * builds the form through the form factory and applies any entity data passed along. On submit it
 * turns the form into a DTO and runs either the incident's add transaction or the update
 * transaction found by that DTO's key. It then publishes a message to select the person's detail
 * tab, hands over to the base submit and, if the user asked, opens an entity search.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms
{
    public class PersonEditDialogViewModel : BaseEditInvolvementFormDialogViewModel<PersonEditFormViewModel, ICadInvolvedPersonForm>
    {
        private readonly ICadFormFactory _editingService;

        public PersonEditDialogViewModel(ILogger<PersonEditDialogViewModel> logger, IUiContext uiContext, ICadFormFactory editingService,
            IEntityBarcodeParsingService entityBarcodeParsingService, IFeatureService featureService)
            : base(logger, uiContext, entityBarcodeParsingService, featureService)
        {
            _editingService = editingService;
        }

        protected override UserAction SubmitAction { get; } = UserAction.Cad_EditPerson_Submit;

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            ICadIncidentInvolvedPerson involvedPerson = p.Get<ICadIncidentInvolvedPerson>(ParameterNames.Model);
            // A null model is the only sign that this is an add; IsNew then sets both the title
            // and which transaction OnSubmit runs.
            IsNew = involvedPerson == null;
            Title = IsNew ? Resources.Cad_AddPerson.ToTitleCase() : Resources.Cad_UpdatePerson.ToTitleCase();

            // The person is passed even when null, so the one factory call builds both the empty
            // form and the prefilled one.
            InitialiseForm(_editingService.CreatePersonForm(Incident, involvedPerson));
            SetEntityData(p.Get<IEntityData>(ParameterNames.EntityData));
        }

        protected override PersonEditFormViewModel CreateSimpleForm(ICadInvolvedPersonForm form) => _uiContext.ParameterizedViewModelFactory.CreateViewModel<PersonEditFormViewModel, ICadInvolvedPersonForm>(form);

        protected override void OnSubmit()
        {
            var subject = Form.ToDto();

            if (IsNew)
            {
                Incident.Transactions.AddPersonTransaction.Execute(subject);
            }
            else
            {
                // Update transactions are looked up per person by key, so the DTO must carry the
                // key of an already involved person.
                Incident.Transactions.UpdatePersonTransactions.GetTransaction(subject.Key).Execute(subject);
            }

            // We select the detail first which is the involved person itemId. We then update the header accordingly.
            _uiContext.Messenger.Publish(new SelectDetailTabMessage { Incident = Incident, Title = Resources.Cad_AssociatedPersonsTitle, ItemId = subject.Key });
            base.OnSubmit();

            // We are naughty and call this after closing the dialog. Reason being - if it takes time, users can submit 
            // query or continue with CAD work once a CAD incident is available
            if (Form.IsRunSearchAfterChecked)
            {
                var entityData = Form.GetEntityData();
                // Even with the box ticked, no search opens when the form yields no entity data.
                if (entityData != null)
                {
                    // Incident is read with null-conditional access, so a null incident passes a
                    // null dispatch key.
                    _uiContext.OpenCadEntityQueryDialog(entityData, null, Incident?.IncidentDispatchKey);
                }
            }
        }
    }
}
