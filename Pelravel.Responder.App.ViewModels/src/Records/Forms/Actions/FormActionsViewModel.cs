/*
 * Builds and keeps the list of action view models shown for a form, taken from its workflow's user
 * actions. Initialize stores the form and navigation context, subscribes to workflow state changes
 * and builds the first list. Each state change rebuilds the list through the dispatch service, and
 * replacing WorkflowActions destroys the previous view models. During a build, dev tools items are
 * moved under the menu action when one exists, and the copy-to action is moved to the bottom sheet
 * when no other bottom sheet action exists. Destroy unsubscribes and clears the list, which
 * destroys the last set.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions;

/// <summary>
/// Provides a view model interface for the actions for a form.
/// </summary>
/// <remarks>
/// Creates a new instance of the <see cref="FormActionsViewModel" /> class.
/// </remarks>
/// <param name="context">The UI context.</param>
/// <param name="uiActionsViewModelFactory">The factory responsible for creating UI action view models from UI actions.</param>
public class FormActionsViewModel(IUiContext context, IFormActionViewModelFactory uiActionsViewModelFactory)
    : BaseViewModel, IParameterizedViewModel<IForm, IWorkflow, INavigationContext>
{
    private readonly IUiContext _context = context;
    private readonly IFormActionViewModelFactory _uiActionsViewModelFactory = uiActionsViewModelFactory;
    private IWorkflow? _workflow;
    private ObservableCollection<IFormDetailBarActionViewModel>? _workflowActions;

    // This is used by the action view model factory to pass to child actions.
    private IForm? _form;
    private INavigationContext? _navigationContext;

    /// <summary>
    /// Initializes the view model with the backing form and workflow.
    /// </summary>
    /// <param name="form">The form that owns the actions.</param>
    /// <param name="workflow">The workflow that is associated with the form.</param>
    /// <param name="navigationContext">The navigation context passed to the created actions.</param>
    public void Initialize(IForm form, IWorkflow? workflow, INavigationContext navigationContext)
    {
        _form = form;
        _navigationContext = navigationContext;

        // When the workflow is null, no event is hooked, no actions are built, and WorkflowActions
        // stays null.
        if (workflow != null)
        {
            _workflow = workflow;
            _workflow.WorkflowStateChanged += UpdateWorkflowActionViewModels;
            CreateActionViewModels();
        }
    }

    /// <summary>
    /// Forwards the completeness stage only to current actions that implement
    /// IMagicModeCompleteAction; all other actions are skipped.
    /// </summary>
    public void MagicModeChanged(CompletenessStage completenessStage)
    {
        WorkflowActions?
            .OfType<IMagicModeCompleteAction>()
            .ForEach(x=>x.MagicModeChanged(completenessStage));
    }

    /// <summary>
    /// Gets the list of action view models.
    /// </summary>
    public ObservableCollection<IFormDetailBarActionViewModel>? WorkflowActions
    {
        get => _workflowActions;
        private set
        {
            // The old collection is captured before the assignment so its view models can be
            // destroyed, but only when SetProperty reports a change; reassigning the same instance
            // destroys nothing.
            var oldValue = _workflowActions;
            if(SetProperty(ref _workflowActions, value))
            {
                CleanupActions(oldValue);
            }
        }
    }

    /// <summary>
    /// Rebuilds the current set of action view models.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The parameters for the event.</param>
    private void UpdateWorkflowActionViewModels(object? sender, EventArgs e)
    {
        // The rebuild is queued through the context's dispatch service rather than run inside the
        // event handler, and the returned task is not awaited.
        _context.DispatchService.InvokeAsync(CreateActionViewModels);
    }

    /// <summary>
    /// Updates the values exposed to the View. Destroys any stale VMs.
    /// </summary>
    private void CreateActionViewModels()
    {
        // _workflow is set only in Initialize when a workflow is given, and this method is reached
        // only from there or from that workflow's event.
        var workflowActions = CreateActionViewModels(_workflow!.UserActions);
        WorkflowActions = new ObservableCollection<IFormDetailBarActionViewModel>(workflowActions);
    }

    /// <summary>
    /// Creates the action view models.
    /// </summary>
    /// <param name="formActions">The list of actions sent by the server to create view models for.</param>
    private IReadOnlyList<IFormDetailBarActionViewModel> CreateActionViewModels(IReadOnlyList<IFormAction> formActions)
    {
        var actionViewModels = new List<IFormDetailBarActionViewModel>();
        var devToolsChildren = new List<MenuItemViewModel>();
        FormActionMenuViewModel? devToolsMenu = null;
        CopyToFormActionViewModel? copyToViewModel = null;
        // Set when any action other than the copy-to action lands in the bottom sheet; it decides
        // whether the copy-to action is moved there after the loop.
        bool isNonCopyToBottomSheetFormAction = false;

        foreach (IFormAction formAction in formActions)
        {
            IFormDetailBarActionViewModel viewModel = _uiActionsViewModelFactory.CreateActionViewModel(_form!, formAction, _navigationContext!);

            // The copy-to view model is remembered here but is not skipped; it still goes through
            // the checks below and is added to the list.
            if (viewModel is CopyToFormActionViewModel copyTo)
            {
                copyToViewModel = copyTo;
            }

            if (formAction is IUIFormAction { ActionType: UIActionType.DevTools }
                && viewModel is FormActionMenuViewModel menu)
            {
                devToolsMenu = menu;
            }

            // Dev tools items are held back from the top-level list. For example, actions [Save,
            // Menu, DevA, DevB] give the top-level list [Save, Menu], with DevA and DevB appended
            // to the menu's children.
            if (formAction is IDevToolsFormAction
                && viewModel is MenuItemViewModel menuItem)
            {
                devToolsChildren.Add(menuItem);
                continue;
            }

            // Check if this is a non-copy to bottom sheet action so we can ensure the copy to VM is below this one.
            if (viewModel.DisplayType == FormActionDisplayType.Overflow && viewModel != copyToViewModel)
            {
                isNonCopyToBottomSheetFormAction = true;
            }

            actionViewModels.Add(viewModel);
        }

        // Nesting runs after the loop, so a menu action that comes after its dev tools items still
        // receives them.
        NestDevToolsActions(devToolsMenu, devToolsChildren, actionViewModels);

        // For example, if the only bottom sheet action is the copy-to action itself, or there is
        // none, the copy-to action is forced into the bottom sheet; if Share is a bottom sheet
        // action, copy-to keeps its own display type.
        if(!isNonCopyToBottomSheetFormAction && copyToViewModel is not null)
        {
            copyToViewModel.DisplayType = FormActionDisplayType.Overflow;
        }
        
        return actionViewModels;
    }

    private static void NestDevToolsActions(
        FormActionMenuViewModel? devToolsMenu,
        IReadOnlyList<MenuItemViewModel> devToolsChildren,
        List<IFormDetailBarActionViewModel> topLevelActions)
    {
        if (devToolsChildren.Count == 0)
        {
            return;
        }

        if (devToolsMenu is null)
        {
            // With no menu action, dev tools items are appended after all other top-level actions.
            // OfType drops any that do not also implement IFormDetailBarActionViewModel.
            topLevelActions.AddRange(devToolsChildren.OfType<IFormDetailBarActionViewModel>());
            return;
        }

        // A new collection holding the existing children followed by the dev tools items, in their
        // original order, is assigned instead of adding to the old one.
        devToolsMenu.Children = [.. devToolsMenu.Children, .. devToolsChildren];
    }

    /// <summary>
    /// Destroys any old actions
    /// </summary>
    /// <param name="oldActions">The actions to destroy.</param>
    private static void CleanupActions(IReadOnlyList<IFormDetailBarActionViewModel>? oldActions)
    {
        oldActions?.ForEach(CleanupAction);
    }

    /// <summary>
    /// Destroys the specified action if it's not null.
    /// </summary>
    /// <param name="oldAction">The action to destroy.</param>
    private static void CleanupAction(IFormDetailBarActionViewModel? oldAction)
    {
        oldAction?.Destroy();
    }

    /// <inheritdoc />
    public void Destroy()
    {
        if (_workflow != null)
        {
            _workflow.WorkflowStateChanged -= UpdateWorkflowActionViewModels;
            // Only a review workflow is disposed here; any other workflow is just unsubscribed.
            if (_workflow.IsReviewWorkflow)
            {
                _workflow.Dispose();
            }
        }
        // Assigning null goes through the setter, which destroys the last set of action view
        // models.
        WorkflowActions = null;
    }
}
