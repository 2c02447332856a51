/*
 * Tracks which share and cancel actions the form's workflow currently offers, and exposes them to
 * the linked-record editor as flags and execute methods. Initialize stores the context, subscribes
 * to the workflow's state changes and computes the actions once. Every later state change re-runs
 * that computation on the UI dispatcher. Destroy removes the subscription, which ends those
 * updates.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public class EditLinkedRecordActions : ViewModelBase,
    IParameterizedViewModel<IFormViewModelContext, IForm>, IDestructible
{
    #region Fields

    private IFormViewModelContext _context;
    private IWorkflow _workflow;
    private IWorkflowAction _shareAction;
    private IWorkflowAction _cancelAction;

    #endregion

    /// <summary>
    /// False when there is no workflow or no state; true only when a state exists and is not
    /// read-only.
    /// </summary>
    public bool CanEdit => _workflow?.WorkflowState is { IsReadOnly: false };

    public bool CanShare => _shareAction?.CanExecute() == true;

    public bool CanCancel => _cancelAction?.CanExecute() == true;

    public void Initialize(IFormViewModelContext context, IForm form)
    {
        _context = context;
        _workflow = form.Workflow;
        if (_workflow != null)
        {
            _workflow.WorkflowStateChanged += WorkflowOnWorkflowStateChanged;
        }
        UpdateActions();
    }

    private void WorkflowOnWorkflowStateChanged(object sender, EventArgs e)
    {
        // The refresh is queued on the UI dispatcher rather than run inline, so the property
        // notifications are raised there.
        _context.UiDispatchService.InvokeAsync(UpdateActions);
    }

    private void UpdateActions()
    {
        var actions = _workflow?.WorkflowState?.FormActions;
        if (actions != null)
        {
            // Only the first action of each type is kept. With no matching action the field
            // becomes null and the matching Can flag reads false.
            _shareAction = actions.OfType<IWorkflowAction>().FirstOrDefault(x => x.ActionType == WorkflowActionType.Share);
            _cancelAction = actions.OfType<IWorkflowAction>().FirstOrDefault(x => x.ActionType == WorkflowActionType.Cancel);
        }
        else
        {
            _shareAction = null;
            _cancelAction = null;
        }
        // All three flags are derived on read, so they are announced on every refresh even when
        // unchanged.
        RaisePropertyChanged(nameof(CanEdit));
        RaisePropertyChanged(nameof(CanShare));
        RaisePropertyChanged(nameof(CanCancel));
    }

    /// <summary>
    /// Guarded by CanCancel, so with no available or executable cancel action this does nothing.
    /// </summary>
    public void ExecuteCancelAction()
    {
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

    #region Cleanup

    public void Destroy()
    {
        if (_workflow != null)
        {
            _workflow.WorkflowStateChanged -= WorkflowOnWorkflowStateChanged;
        }
        
    }

    #endregion
}
