/*
 * Offers the duplicate action only when the form has a category and the feature service reports
 * that forms of that category can be created.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class DuplicateFormAction : UIFormAction
    {
        #region Fields

        private readonly IFeatureService _featureService;

        #endregion

        public DuplicateFormAction(IFeatureService featureService) : base(UIActionType.Duplicate)
        {
            _featureService = featureService;
        }

        public override bool CanExecute()
        {
            return CanDuplicate();
        }

        private bool CanDuplicate()
        {
            // The null-conditional chain returns false when the form, its metadata or its category
            // is null. Short-circuiting means the feature service is never asked about a null
            // category.
            return Form?.MetaData?.FormCategory != null &&
                   _featureService.IsFormCreatable(((IForm)Form).MetaData.FormCategory);
        }
    }
}
