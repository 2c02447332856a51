/*
 * Review variant of the read-only form. It always uses the review config and a workflow generated
 * for review, ignoring the form's own workflow. After the base navigation has opened the form, it
 * also listens for form state changes and goes back once the form becomes read-only. Destroy
 * removes that handler and stops online validation before the base teardown runs.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class FormReviewViewModel : FormReadOnlyViewModel
    {
        public FormReviewViewModel(ILogger<FormReviewViewModel> logger, IFormViewModelContext context) : base(logger,
            context)
        {
        }

        protected override IReadonlyFormConfig GetConfig(IForm form)
        {
            // Ignores the form's read-only view type; every form gets the review config.
            return ReadonlyFormConfig.ReviewConfig();
        }

        protected override IWorkflow GetWorkflow(IForm form)
        {
            return form.GenerateReviewWorkflow();
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Subscribes only after base.OnNavigatedTo, because Form is assigned there; if no form
            // was opened, Form is null and nothing is subscribed.
            if (Form?.Form != null)
            {
                Form.Form.FormStateChanged += FormOnFormStateChanged;
            }
        }

        private void FormOnFormStateChanged(object sender, EventArgs e)
        {
            // The returned task is not awaited; the check runs later on the UI thread.
            _uiContext.DispatchService.InvokeAsync(CheckFormStateChange);
        }

        private void CheckFormStateChange()
        {
            // IsDestroying prevents a state change during teardown from causing a second
            // navigation.
            if (!IsDestroying && Form?.Form?.IsReadOnly() == true)
            {
                Logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id,
                    Form.Form.MetaData.FormState);
                GoBack();
            }
        }

        public override void Destroy()
        {
            if (Form?.Form != null)
            {
                Form.Form.FormStateChanged -= FormOnFormStateChanged;
            }

            // Runs before base.Destroy, because CloseForm sets Form to null and the validation
            // manager would then be unreachable.
            Form?.Form?.OnlineValidationManager?.StopOnlineValidation();
            base.Destroy();
        }
    }
}
