/*
 * Wraps one validation issue as a label view model whose text follows the issue's message. It
 * links the issue to the error view model that owns it and, when one is given, to the field the
 * issue belongs to, so the issue can be located and focused.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public class IssueViewModel : DynamicLabelViewModel, IFocusableIssue
{
    private readonly IBaseFieldViewModel _parentField;
    private IBaseFieldViewModel _parentSection;

    public IssueViewModel(IUiContext uiContext, IBaseDataError parent, IIssue issue, Action onChangeAction = null)
        : base(uiContext, issue.Message, onChangeAction)
    {
        Parent = parent;
        Issue = issue;
    }

    /// <summary>
    /// Only this overload sets the parent field; an issue built with the other overload has a null
    /// ParentField and ParentSection.
    /// </summary>
    public IssueViewModel(IUiContext uiContext, IBaseDataError parent, IBaseFieldViewModel parentField, IIssue issue, Action onChangeAction = null)
        : this(uiContext, parent, issue, onChangeAction)
    {
        _parentField = parentField;
    }

    public IBaseDataError Parent { get; }

    /// <summary>
    /// The section is looked up on first access and then cached. A null result is not cached, so
    /// the lookup repeats until a section is found.
    /// </summary>
    public object ParentSection => _parentSection ??= _parentField?.FindParentSection();
    public object ParentField => _parentField;

    public IBaseFieldViewModel InternalParentField => _parentField;
    public bool IsParentComposite => _parentField is ICompositeNodeViewModel;
    public bool IsParentListSection => _parentField is ListFieldViewModel;

    public IIssue Issue { get; }
    public ValidationSeverity Severity => Issue.Severity;
}
