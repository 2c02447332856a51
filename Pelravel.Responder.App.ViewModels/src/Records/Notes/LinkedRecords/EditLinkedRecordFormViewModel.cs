/*
 * Form view model for editing a linked record, with the form's sections as its fields. For each
 * opened form it creates an EditLinkedRecordActions bound to that form and the shared context, and
 * it destroys that object when the form closes.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class EditLinkedRecordFormViewModel : BaseSimpleFormViewModel<IForm>
    {
        private EditLinkedRecordActions _actions;

        public EditLinkedRecordFormViewModel(ILogger<EditLinkedRecordFormViewModel> logger, IFormViewModelContext formViewModelContext) : base(logger, formViewModelContext)
        {
        }

        public EditLinkedRecordActions Actions
        {
            get => _actions;
            private set => SetProperty(ref _actions, value);
        }

        protected override void OnInitialiseForm(IForm form, bool activate)
        {
            base.OnInitialiseForm(form, activate);
            // Created after the base initialization, with Context and the form, so the actions
            // subscribe to this form's workflow.
            Actions = _uiContext.ParameterizedViewModelFactory.CreateViewModel<EditLinkedRecordActions,
                IFormViewModelContext, IForm>(Context, form);
        }

        protected override void OnCloseForm(bool deactivate = true)
        {
            base.OnCloseForm(deactivate);
            // Destroy detaches the workflow handler before the reference is dropped; the null
            // check covers a close that happens before any form was initialized.
            Actions?.Destroy();
            Actions = null;
        }

        protected override IEnumerable<IField> GetFormFields(IForm form)
        {
            return form.Sections;
        }
    }
}
