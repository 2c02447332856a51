/*
 * Read-only field that shows the last workflow comment. The value is set from outside through
 * DisplayValue, which also raises ReadOnlyDisplayValue so read-only bindings refresh.
 * CommitToModel does nothing, so the value never writes back to the form, and no error service is
 * passed to the base.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;

public class CurrentStateCommentFieldViewModel : BaseFieldViewModel, IPrimitiveBaseFieldViewModel, ISelectable
{
    private string? _displayValue;

    public CurrentStateCommentFieldViewModel(ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext)
        : base(formViewModelContext.LoggerFactory.CreateLogger<RecallInformationLabelFieldViewModel>(), parentVm, formViewModelContext, errorInfo: null)
    {
    }

    public override string Name => "_CurrentStateComment";
    public override string Label => Resources.Records_LastComment;

    public string? DisplayValue
    {
        get => this._displayValue;
        set
        {
            // The dependent ReadOnlyDisplayValue change is raised only when the value actually
            // changed.
            if (this.SetProperty(ref this._displayValue, value, nameof(DisplayValue)))
            {
                this.RaisePropertyChanged(nameof(ReadOnlyDisplayValue));
            }
        }
    }

    public string? ReadOnlyDisplayValue => DisplayValue;
    /// <summary>
    /// Always false; this field never takes focus.
    /// </summary>
    public bool HasFocus => false;

    public override void CommitToModel()
    {
    }
}
