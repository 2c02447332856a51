/*
 * Form review view model that differs from FormReviewViewModel only by taking the workflow
 * straight from the form's own Workflow property.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public class FormDevReviewViewModel : FormReviewViewModel
{
    public FormDevReviewViewModel(
        ILogger<FormDevReviewViewModel> logger,
        IFormViewModelContext context,
        ISectionViewModelFactory sectionViewModelFactory)
        : base(logger, context, sectionViewModelFactory)
    {
    }

    protected override Services.Model.Workflow.IWorkflow GetWorkflow(IForm form) => form.Workflow;
}
