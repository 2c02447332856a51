/*
 * Review variant of the read-only form view: it always uses the review config and a review
 * workflow generated from the form. It reverses the state rule, going back once the form becomes
 * cancelled or complete.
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
    public FormReviewViewModel(ILogger<FormReviewViewModel> logger, IFormViewModelContext context) : base(logger, context) { }

    protected override IReadonlyFormConfig GetConfig(IForm form) => ReadonlyFormConfig.ReviewConfig();
    protected override IWorkflow GetWorkflow(IForm form) => form.GenerateReviewWorkflow();
    /// <summary>
    /// Replaces the base behaviour of reopening in the expanded view. Only takes effect when state
    /// monitoring was requested at navigation.
    /// </summary>
    protected override void CheckFormStateChange()
    {
      if (Form.Form.MetaData.FormState.IsCancelledOrComplete() && !IsDestroying)
      {
        Logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id, Form.Form.MetaData.FormState);
        GoBack();
      }
    }
  }
}
