/*
 * Offers duplication only when the form has form info and the feature service reports that kind of
 * form as creatable.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class DuplicateFormAction : UIFormAction
{
    private readonly IFeatureService _featureService;

    public DuplicateFormAction(IFeatureService featureService)
        : base(UIActionType.Duplicate)
    {
        _featureService = featureService;
    }

    public override bool CanExecute()
    {
        return CanDuplicate();
    }

    private bool CanDuplicate()
    {
        // Short-circuits when there is no form or no FormInfo, so the feature service is never
        // asked about null.
        return Form?.FormInfo != null && _featureService.IsFormCreatable(Form.FormInfo);
    }
}
