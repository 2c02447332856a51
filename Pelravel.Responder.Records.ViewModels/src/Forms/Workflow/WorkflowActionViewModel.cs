/*
 * Drives one form action button that runs a single workflow step. Initialize stores the step and
 * its display type, derives the label from the step and announces the DisplayType change. Execute
 * runs the step inside a user-action logging scope and then chooses the navigation from the step's
 * action type. Any exception, whether from the step or from the navigation, shows a toast naming
 * the action and logs the failure.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Workflow
{
    public class WorkflowActionViewModel : BaseFormActionViewModel<IWorkflowAction>, IParameterizedViewModel<IForm, IWorkflowAction, FormActionDisplayType>
    {
        private IWorkflowAction? _workflowAction;
        private FormActionDisplayType _displayType;

        public WorkflowActionViewModel(ILogger<WorkflowActionViewModel> logger, IUiContext context) : base(logger, context)
        {
        }

        public override FormActionDisplayType DisplayType => _displayType;

        public void Initialize(IForm form, IWorkflowAction formAction, FormActionDisplayType displayType)
        {
            base.Initialize(form, formAction);
            _workflowAction = formAction;
            _displayType = displayType;
            Label = _workflowAction.GenerateLabel();
            // DisplayType reads a plain field with no setter of its own, so this raise is what
            // notifies the view that it changed.
            RaisePropertyChanged(nameof(DisplayType));
        }

        protected override void Execute()
        {
            // The scope is disposed when Execute returns, so it covers both the success log and
            // the failure log.
            using var action = _logger.BeginUserActionScope(UserAction.WorkflowAction);
            try
            {
                _logger.LogStartUserAction("Initiating workflow step {workflowStep}", _workflowAction!.ActionType);
                _workflowAction!.Execute();
                _logger.LogEndUserActionSuccess("Workflow step succeeded");

                // The navigation sits inside the try block, so a navigation error is also reported
                // as a failed workflow step.
                switch (ExitNavigation)
                {
                    case PostExecuteNavigation.GoBack:
                        Context.NavigationService.RegionCollection["WorkspaceRegion"].GoBack();
                        break;
                    case PostExecuteNavigation.GoBackNextEditableSection:
                        Context.NavigationService.RegionCollection["WorkspaceRegion"].GoBack();
                        (Context.NavigationService.RegionCollection["WorkspaceRegion"].Current as FormExpandedViewModel)?.SelectFirstEditableSection();
                        break;
                    // Exit resets the workspace region to its root, which leaves the form
                    // entirely; None does no navigation.
                    case PostExecuteNavigation.Exit:
                        Context.NavigationService.ResetRegionRoot("WorkspaceRegion");
                        break;
                }
            }
            catch (Exception e)
            {
                // The toast text is built from the action's label, which Initialize set.
                Context.ToastNotificationService.ShowError(string.Format(
                    Resources.Records_WorkflowActionFailure,  Label));

                _logger.LogEndUserActionFailure(e, "Failed workflow step");
            }
        }

        /// <summary>
        /// Example: Cancel and Cancel_OCFO map to Exit; every other action type maps to None, so
        /// the current view stays.
        /// </summary>
        private PostExecuteNavigation ExitNavigation
            => _workflowAction!.ActionType switch
            {
                WorkflowActionType.Cancel => PostExecuteNavigation.Exit,
                WorkflowActionType.Cancel_OCFO => PostExecuteNavigation.Exit,
                _ => PostExecuteNavigation.None
            };
    }
}
