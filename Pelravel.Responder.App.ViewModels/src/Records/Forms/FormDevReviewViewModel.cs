/*
 * A form review that supplies the form's own workflow through GetWorkflow, so the workflow is
 * shown with the form; all other behaviour is inherited from FormReviewViewModel.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class FormDevReviewViewModel : FormReviewViewModel
    {
        public FormDevReviewViewModel(ILogger<FormDevReviewViewModel> logger, IFormViewModelContext context)
            : base(logger, context)
        {
        }

        protected override IWorkflow GetWorkflow(IForm form) => form.Workflow;
    }
}
