/*
 * Exposes a form workflow's share and cancel actions to the linked-record editor. Initialize takes
 * the form's workflow, subscribes to its state changes and picks the first share and the first
 * cancel user actions. Each state change picks them again on the UI dispatcher. CanEdit follows
 * the workflow state's read-only flag, and Destroy detaches the handler when the form closes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class EditLinkedRecordActions : BaseViewModel, IParameterizedViewModel<IFormViewModelContext, IForm>, IDestructible
    {
        private IFormViewModelContext _context;
        private IWorkflow _workflow;
        private IWorkflowAction _shareAction;
        private IWorkflowAction _cancelAction;

        /// <summary>
        /// False when there is no workflow or no state; true only for a state that is not
        /// read-only.
        /// </summary>
        public bool CanEdit => _workflow?.WorkflowState is { IsReadOnly: false };

        /// <summary>
        /// Evaluated on every read, so it reflects the action's current CanExecute rather than a
        /// cached value.
        /// </summary>
        public bool CanShare => _shareAction is { } && _shareAction.CanExecute();
        
        public bool CanCancel => _cancelAction is { } && _cancelAction.CanExecute();
        
        public void Initialize(IFormViewModelContext context, IForm form)
        {
            _context = context;
            _workflow = form.Workflow;
            // A form without a workflow leaves both actions null, so CanShare and CanCancel are
            // false.
            if (_workflow is { })
            {
                _workflow.WorkflowStateChanged += WorkflowOnWorkflowStateChanged;
            }
            
            UpdateActions();
        }

        private void WorkflowOnWorkflowStateChanged(object sender, System.EventArgs e)
        {
            // Action selection is moved to the UI dispatch service before it runs.
            _context.UiDispatchService.InvokeAsync(UpdateActions);
        }

        private void UpdateActions()
        {
            IReadOnlyCollection<IFormAction> actions = _workflow?.UserActions;
            if (actions is { })
            {
                // If several actions share a type, the first one in UserActions is used.
                _shareAction = actions.OfType<IWorkflowAction>().FirstOrDefault(x=>x.ActionType == WorkflowActionType.Share);
                _cancelAction = actions.OfType<IWorkflowAction>().FirstOrDefault(x=>x.ActionType == WorkflowActionType.Cancel);
            }
            else
            {
                _shareAction = null;
                _cancelAction = null;
            }
            RaisePropertyChanged(nameof(CanEdit));
            RaisePropertyChanged(nameof(CanShare));
            RaisePropertyChanged(nameof(CanCancel));
        }

        public void ExecuteCancelAction()
        {
            // The guard turns the call into a no-op when there is no cancel action or it cannot
            // run.
            if (CanCancel)
            {
                _cancelAction.Execute();
            }
        }
        
        public void ExecuteShareAction()
        {
            if (CanShare)
            {
                _shareAction.Execute();
            }
        }

        public void Destroy()
        {
            if (_workflow is { })
            {
                _workflow.WorkflowStateChanged -= WorkflowOnWorkflowStateChanged;
            }
        }
    }
}
