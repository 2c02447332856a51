/*
 * Reuses the read-only form host for review. GetConfig returns the review config whatever the
 * form's category, although an override passed in the navigation parameters still wins. The action
 * bar gets a review workflow generated from the form. A state change has the opposite effect to
 * the base: the user is sent back once the form becomes cancelled or complete.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public class FormReviewViewModel : FormReadOnlyViewModel
    {
        public FormReviewViewModel(ILogger<FormReviewViewModel> logger, IFormViewModelContext context, ISectionViewModelFactory sectionViewModelFactory)
            : base(logger, context, sectionViewModelFactory)
        {
        }

        protected override IReadonlyFormConfig GetConfig(IForm form) => ReadonlyFormConfig.ReviewConfig();

        protected override IWorkflow GetWorkflow(IForm form) => form.GenerateReviewWorkflow();

        protected override void CheckFormStateChange()
        {
            // Runs only when the host was opened with "MonitorFormState" set.
            if (Form!.Form.MetaData.FormState.IsCancelledOrComplete() && !IsDestroying)
            {
                Logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id, Form.Form.MetaData.FormState);
                GoBack();
            }
        }
    }
}
