/*
 * Wraps a single workflow action as a form action button. It takes its label and display type from
 * the action, executes the action inside a user-action logging scope, and then navigates according
 * to the action type. The display type is recomputed whenever the form's complete status, server
 * workflow state or online validation state changes. Initialize attaches those three handlers and
 * Destroy detaches them, so Initialize must run before Destroy. The non-generic class fixes the
 * action type to IWorkflowAction.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using DynamicData;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow
{
    public class WorkflowActionViewModel : WorkflowActionViewModel<IWorkflowAction>
    {
        public WorkflowActionViewModel(ILogger<WorkflowActionViewModel> logger, IUiContext context) : base(logger,
            context)
        {
        }
    }

    public class WorkflowActionViewModel<TWorkflowAction> : BaseFormActionViewModel<TWorkflowAction>
        where TWorkflowAction : IWorkflowAction
    {
        public WorkflowActionViewModel(ILogger<WorkflowActionViewModel<TWorkflowAction>> logger, IUiContext context) :
            base(logger, context)
        {
        }

        public override void Initialize(IForm form, TWorkflowAction formAction, INavigationContext navigationContext)
        {
            // Form and FormAction, which are used below, come from the base class, so
            // base.Initialize runs first.
            base.Initialize(form, formAction, navigationContext);

            Label = formAction.GenerateLabel();
            DisplayType = formAction.GetDisplayType(form);

            Form.CompleteStatusChanged += FormOnCompleteStatusChanged;
            Form.ServerWorkflowStateChanged += FormOnServerWorkflowStateChanged;
            Form.OnlineValidationManager.StateChanged += OnlineValidationManagerOnStateChanged;

            // Notifies bindings of the initial display type computed above.
            RaisePropertyChanged(nameof(DisplayType));
        }

        protected override void Execute()
        {
            // The scope is disposed when Execute returns, so it covers both the success log and
            // the failure log.
            using var _ = _logger.BeginUserActionScope(UserAction.FormAction, s => s.Form(Form));

            try
            {
                _logger.LogStartUserAction("Initiating workflow step {workflowStep}", FormAction.ActionType);
                // If Execute throws, DoExitNavigation is skipped and the view stays in place; the
                // error toast names the action by its label.
                FormAction.Execute();
                _logger.LogEndUserActionSuccess("Workflow step succeeded");

                DoExitNavigation();
            }
            catch (Exception e)
            {
                Context.ToastNotificationService.ShowError(
                    string.Format(Resources.Records_WorkflowActionFailure, Label));

                _logger.LogEndUserActionFailure(e, "Failed workflow step");
            }
        }

        protected void DoExitNavigation()
        {
            // None and any unlisted value navigate nowhere. GoBackNextEditableSection goes back
            // first and then asks the region's new current view to select its first editable
            // section, but only if that view is a FormExpandedViewModel.
            switch (ExitNavigation)
            {
                case PostExecuteNavigation.GoBack:
                    NavigationContext.Region.GoBack();
                    break;

                case PostExecuteNavigation.GoBackNextEditableSection:
                    NavigationContext.Region.GoBack();
                    (NavigationContext.Region.Current as FormExpandedViewModel)?.SelectFirstEditableSection();
                    break;

                case PostExecuteNavigation.Exit:
                    NavigationContext.Region.GoToRoot();
                    break;
            }
        }

        private PostExecuteNavigation ExitNavigation
        {
            get
            {
                // Submit, Complete and Cancel exit to the root; for example, a successful Submit
                // leaves the form entirely. Every other type maps to None, so this property never
                // yields GoBack or GoBackNextEditableSection.
                return FormAction.ActionType switch
                {
                    WorkflowActionType.Submit => PostExecuteNavigation.Exit,
                    WorkflowActionType.Complete => PostExecuteNavigation.Exit,
                    WorkflowActionType.Cancel => PostExecuteNavigation.Exit,
                    _ => PostExecuteNavigation.None,
                };
            }
        }

        private void FormOnCompleteStatusChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void FormOnServerWorkflowStateChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void OnlineValidationManagerOnStateChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        protected void RefreshProperties()
        {
            // Recomputes the display type from the form's current state, then RaisePropertyChanges
            // notifies bindings.
            DisplayType = FormAction.GetDisplayType(Form);
            RaisePropertyChanges();
        }

        public override void Destroy()
        {
            // Detaches from the same three sources Initialize attached to, before the base
            // teardown runs.
            Form.CompleteStatusChanged -= FormOnCompleteStatusChanged;
            Form.ServerWorkflowStateChanged -= FormOnServerWorkflowStateChanged;
            Form.OnlineValidationManager.StateChanged -= OnlineValidationManagerOnStateChanged;
            base.Destroy();
        }
    }
}
