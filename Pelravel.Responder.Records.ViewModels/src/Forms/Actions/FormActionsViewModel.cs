/*
 * Builds one detail-bar action view model per user action of a form's workflow and rebuilds the
 * whole set whenever the workflow reports a state change. Rebuilds go through the UI dispatch
 * service, and each time the list is replaced the previous view models are destroyed. Destroy
 * unhooks the workflow, disposes it only when it is a review workflow, and clears the list, which
 * destroys the last set.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.Citation;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions
{
    public class FormActionsViewModel : ViewModelBase,
        IParameterizedViewModel<IForm, IWorkflow>,
        IDestructible
    {
        private readonly IUiContext _context;
        private readonly IFormActionViewModelFactory _uiActionsViewModelFactory;
        private IWorkflow _workflow;
        private ObservableCollection<IFormDetailBarActionViewModel> _workflowActions;
        private IForm _form;

        public FormActionsViewModel(IUiContext context,
            IFormActionViewModelFactory uiActionsViewModelFactory)
        {
            _context = context;
            _uiActionsViewModelFactory = uiActionsViewModelFactory;
        }

        /// <summary>
        /// With a null workflow nothing is subscribed and WorkflowActions stays null.
        /// </summary>
        public void Initialize(IForm form, IWorkflow workflow)
        {
            _form = form;

            if (workflow != null)
            {
                _workflow = workflow;
                _workflow.WorkflowStateChanged += UpdateWorkflowActionViewModels;
                CreateActionViewModels();
            }
        }

        /// <summary>
        /// Only actions that implement the magic mode completion interface are told of the new
        /// stage; others are skipped.
        /// </summary>
        public void MagicModeChanged(Core.Configuration.Models.Agency.Forms.Body.Mode.CompletenessStage completenessStage)
        {
            WorkflowActions?.OfType<Core.DataModel.ViewModels.MagicMode.IMagicModeCompleteAction>()
                .ForEach(x => x.MagicModeChanged(completenessStage));
        }

        public ObservableCollection<IFormDetailBarActionViewModel> WorkflowActions
        {
            get => _workflowActions;
            // The old list is destroyed only when SetProperty reports a real change, so assigning
            // the same instance again does not destroy live actions.
            private set
            {
                var previous = _workflowActions;
                if (SetProperty(ref _workflowActions, value))
                {
                    CleanupActions(previous);
                }
            }
        }

        /// <summary>
        /// The workflow event may fire off the UI thread, so the rebuild is posted to the
        /// dispatcher rather than run here.
        /// </summary>
        private void UpdateWorkflowActionViewModels(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(CreateActionViewModels);
        }

        /// <summary>
        /// The lazy Select is enumerated by the ObservableCollection constructor, so all view
        /// models are created at this point, before the old list is cleaned up.
        /// </summary>
        private void CreateActionViewModels()
        {
            var actions = _workflow.UserActions.ToNonNull().Select(CreateActionViewModel);
            WorkflowActions = new ObservableCollection<IFormDetailBarActionViewModel>(actions);
        }

        private IFormDetailBarActionViewModel CreateActionViewModel(IFormAction action)
        {
            return _uiActionsViewModelFactory.CreateActionViewModel(_form, action);
        }

        private static void CleanupActions(IReadOnlyList<IFormDetailBarActionViewModel> oldActions)
        {
            oldActions?.ForEach(CleanupAction);
        }

        private static void CleanupAction(IFormDetailBarActionViewModel oldAction)
        {
            oldAction?.Destroy();
        }

        /// <summary>
        /// Setting WorkflowActions to null goes through the setter and destroys the current action
        /// view models.
        /// </summary>
        public void Destroy()
        {
            if (_workflow != null)
            {
                _workflow.WorkflowStateChanged -= UpdateWorkflowActionViewModels;
                if (_workflow.IsReviewWorkflow)
                {
                    _workflow.Dispose();
                }
            }

            WorkflowActions = null;
        }
    }
}
