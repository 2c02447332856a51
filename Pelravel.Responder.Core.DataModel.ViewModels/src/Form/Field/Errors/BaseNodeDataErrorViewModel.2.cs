/*
 * Keeps a node's error view model in step with the node. Whenever the node's issues or
 * completeness status change, it queues ResetError on the UI dispatcher, which copies the node's
 * blocked stages and then clears or shows the current issues. CreateFormDataError builds one for a
 * form's root node and calls Initialize with the parent view model before returning it.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors.Misplaced;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

public class BaseNodeDataErrorViewModel : BaseDataErrorViewModel
    , IBaseNodeDataError
{
    private readonly INode _node;
    private CompletenessStage _blockedStages;

    public BaseNodeDataErrorViewModel(IFormViewModelContext formContext, INode node)
        : base(formContext)
    {
        _node = node;
        _node.Issues.IssuesChanged += IssuesOnIssuesChanged;
        _node.CompleteStatusChanged += OnCompleteStatusChanged;
    }

    public CompletenessStage BlockedStages
    {
        get => _blockedStages;
        private set => SetProperty(ref _blockedStages, value);
    }

    /// <summary>
    /// Both handlers queue the same full reset, so a burst of changes leads to several complete
    /// resets rather than partial updates.
    /// </summary>
    private void OnCompleteStatusChanged(object sender, EventArgs e) => Context.UiContext.DispatchService.InvokeAsync(ResetError);

    private void IssuesOnIssuesChanged(object sender, EventArgs e) => Context.UiContext.DispatchService.InvokeAsync(ResetError);

    protected override void ResetError()
    {
        // BlockedStages is copied before the issues are checked, so it stays current even when the
        // early return clears the issues.
        BlockedStages = _node.BlockedStages;

        var issues = _node.Issues?.Issues;
        // A null issue container and an empty issue list both clear the displayed issues.
        if (issues is null || issues.Count == 0)
        {
            ClearIssues();
            return;
        }

        ShowIssues(issues);
    }

    public static BaseNodeDataErrorViewModel CreateFormDataError(IFormViewModelContext formContext, IRootNode formRootNode, INodeViewModel parentNode)
    {
        var errorViewModel = new BaseNodeDataErrorViewModel(formContext, formRootNode);
        errorViewModel.Initialize(parentNode);

        return errorViewModel;
    }

    public override void Destroy()
    {
        base.Destroy();
        // Both node handlers are detached after the base teardown, so later node changes no longer
        // queue resets for this view model.
        _node.Issues.IssuesChanged -= IssuesOnIssuesChanged;
        _node.CompleteStatusChanged -= OnCompleteStatusChanged;
    }
}
