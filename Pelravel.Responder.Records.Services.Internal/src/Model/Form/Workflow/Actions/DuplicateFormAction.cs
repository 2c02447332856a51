/*
 * UI action of type Duplicate that can execute when the form has a category for which the feature
 * service allows creating forms.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class DuplicateFormAction : UIFormAction
{
    private readonly IFeatureService _featureService;

    public DuplicateFormAction(IFeatureService featureService) : base(UIActionType.Duplicate)
        => _featureService = featureService;

    protected override bool CanExecute(IFormUpdateContext context)
    {
        return CanDuplicate();
    }

    private bool CanDuplicate()
    {
        // The pattern returns false for a null form, metadata or category before the feature
        // service is queried.
        return Form is { MetaData.FormCategory: { } } &&
            _featureService.IsFormCreatable(Form.MetaData.FormCategory);
    }
}
