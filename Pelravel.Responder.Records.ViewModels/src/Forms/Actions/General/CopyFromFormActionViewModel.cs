/*
 * Offers the action that copies data from another form into the current one. The label is
 * formatted once in the constructor from a resource string and the incident records service's form
 * label. Executing the action only asks the UI context to show the copy-from dialog for the form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Res = Pelravel.Responder.Records.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.General
{
    public class CopyFromFormActionViewModel : BaseFormActionViewModel<ICaseNumberAwareCopyFromFormAction>
    {
        public CopyFromFormActionViewModel(ILogger<CopyFromFormActionViewModel> logger,  IUiContext context, 
            IIncidentRecordsService incidentRecordsService)
            : base(logger, context, string.Format(Res.Records_CopyFromForm, incidentRecordsService.IncidentRecordFormLabel))
        {
        }

        /// <summary>
        /// When FormAction is null or IsCaseNumberEmpty is false, the action keeps
        /// PrimaryAndFooter; only a true value adds the dynamic placement.
        /// </summary>
        public override FormActionDisplayType DisplayType => 
            FormAction?.IsCaseNumberEmpty == true ? FormActionDisplayType.PrimaryFooterAndDynamic : FormActionDisplayType.PrimaryAndFooter;

        protected override void Execute()
        {
            OpenCopyFromDialog();
        }

        private void OpenCopyFromDialog()
        {
            Context.ShowCopyFromDialogAsync(Form);
        }
    }
}
