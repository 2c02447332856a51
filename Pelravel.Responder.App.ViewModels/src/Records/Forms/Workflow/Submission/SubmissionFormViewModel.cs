/*
 * Builds the submission dialog's form view directly from the submission form's child fields.
 * Unlike the recall form, it adds no extra label ahead of them.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class SubmissionFormViewModel : BaseSimpleFormViewModel<ISubmissionForm>
{
    public SubmissionFormViewModel(
        ILogger<SubmissionFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }
    
    protected override IEnumerable<IField> GetFormFields(ISubmissionForm form) =>
        form.Children;
}
