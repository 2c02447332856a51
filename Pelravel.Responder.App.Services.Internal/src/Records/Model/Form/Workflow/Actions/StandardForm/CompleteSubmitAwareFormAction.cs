/*
 * Completes a form exactly like its base, but reports itself as Allowed once the form may also be
 * submitted.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class CompleteSubmitAwareFormAction : CompleteFormAction
{
	public override FormActionDisplayType GetDisplayType(IForm form)
	{
		// Secondary only when Submit is not blocked and no online validation is pending; in every
		// other case the base decides the display type.
		if (!form.BlockedStages.HasFlag(CompletenessStage.Submit) && !form.OnlineValidationManager.IsPendingOnlineValidation)
		{
			return FormActionDisplayType.Secondary;
		}
		return base.GetDisplayType(form);
	}
}
