/*
 * Displays the fixed recall information text as a label-only field at the top of the recall form.
 * It has no value of its own and writes nothing back. Because RecallFormViewModel creates it with
 * new, it takes its logger from the context's logger factory.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class RecallInformationLabelFieldViewModel: BaseFieldViewModel
{
    public RecallInformationLabelFieldViewModel(ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext)
        : base(formViewModelContext.LoggerFactory.CreateLogger<RecallInformationLabelFieldViewModel>(), parentVm, formViewModelContext)
    {
    }

    public override string Name => "RecallInformationLabel";
    public override string Label => Resources.Records_RecallInformationLabel;
    public override void CommitToModel()
    {
        // generally we don't want to allow changes to the underlying records
    }
}
