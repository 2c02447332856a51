/*
 * Button that opens the copy-from dialog for the form, labelled with the incident record form
 * label. It starts as SelfServe, and on each property refresh it switches between SelfServe and
 * Inline depending on whether the action reports an empty case number.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General
{
    public class CopyFromFormActionViewModel : BaseFormActionViewModel<ICaseNumberAwareCopyFromFormAction>
    {
        public CopyFromFormActionViewModel(
            ILogger<CopyFromFormActionViewModel> logger,
            IUiContext context,
            IIncidentRecordsService incidentRecordsService)
            : base(logger, context, string.Format(Resources.Records_CopyFromForm, incidentRecordsService.IncidentRecordFormLabel), FormActionDisplayType.Primary)
        {
        }

        protected override void RaisePropertyChanges()
        {
            base.RaisePropertyChanges();

            Dispatch(() =>
            {
                // ?? binds more tightly than ?:, so a null action gives false and therefore
                // Secondary, while an empty case number gives Primary.
                DisplayType = FormAction?.IsCaseNumberEmpty ?? false ? FormActionDisplayType.Primary : FormActionDisplayType.Secondary;
            });
        }

        protected override void Execute()
        {
            OpenCopyFromDialog();
        }

        private void OpenCopyFromDialog()
        {
            // The dialog receives the form and the name of the current region.
            Context.ShowCopyFromDialogAsync(Form, NavigationContext.Region.Name);
        }
    }
}
