/*
 * Turns each form action from the records model into the detail-bar view model that shows and runs
 * it. CreateActionViewModel picks a builder by the action's runtime type. UI actions are split
 * again by their UIActionType, and workflow actions get a display type from their
 * WorkflowActionType. Every view model is made through the context's
 * ParameterizedViewModelFactory, with the form and action as parameters. The simple ones are then
 * given a label, a display type and a delegate built here that opens a dialog or navigates when
 * the action runs; the only state is the injected UI context.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;
using Pelravel.Responder.Records.Services.Model.Workflow.Citation;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.Citation;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.General;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.CaseReport;
using Pelravel.Responder.Records.ViewModels.Forms.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using static Pelravel.Responder.Records.Services.Model.Workflow.CaseReport.CaseReportActionType;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions
{
    public class FormActionViewModelFactory : IFormActionViewModelFactory
    {
        /// <summary>
        /// Supplies the view model factory, dialog service and navigation service used by every
        /// builder and by the delegates they create.
        /// </summary>
        private readonly IUiContext _context;

        public FormActionViewModelFactory(IUiContext context)
        {
            _context = context;
        }

        public IFormDetailBarActionViewModel CreateActionViewModel(IForm form, IFormAction action)
        {
            // Arms are tried top to bottom and the first match wins. An action implementing
            // several of these interfaces is therefore handled by the earliest one: the citation,
            // magic mode, copy-from and case report arms all come before the general
            // IWorkflowAction and IUIFormAction arms. A case report action whose
            // CaseReportActionType is neither PlaceEvent nor VictimReceipt skips both case report
            // arms. It reaches a builder only if it also matches a later interface; otherwise
            // ArgumentException is thrown, as for any unmatched action.
            return action switch
            {
                ICitationIssueWorkflowAction citationIssueWorkflowAction => CreateCitationIssueWorkflowAction(form, citationIssueWorkflowAction),
                ICitationCompleteWorkflowAction citationCompleteWorkflowAction => CreateCitationCompleteWorkflowAction(form, citationCompleteWorkflowAction),
                IMagicModeWorkflowAction magicModeWorkflowAction => CreateMagicModeViewModel(form, magicModeWorkflowAction),
                ICaseNumberAwareCopyFromFormAction caseNumberAwareCopyFromFormAction => CreateCopyFromViewModel(form, caseNumberAwareCopyFromFormAction),
                ICaseReportAction { CaseReportActionType: PlaceEvent } caseReportReceiptViewModel => CreateCaseReportReviewViewModel(form, caseReportReceiptViewModel),
                ICaseReportAction { CaseReportActionType: VictimReceipt } caseReportReceiptViewModel => CreateCaseReportVictimReceiptViewModel(form, caseReportReceiptViewModel),
                IWorkflowAction workflowAction => CreateWorkflowAction(form, workflowAction),
                IUIFormAction uiFormAction => CreateUIActionViewModel(form, uiFormAction),
                _ => throw new ArgumentException("Unexpected form action type")
            };
        }

        private IFormDetailBarActionViewModel CreateUIActionViewModel(IForm form, IUIFormAction action)
        {
            // DevTools becomes a menu, CopyTo gets its own view model, and the remaining four
            // types become a simple labelled action. Any other value throws
            // ArgumentOutOfRangeException, which propagates out of CreateActionViewModel.
            return action.ActionType switch
            {
                UIActionType.Info => CreateInfoViewModel(form, action),
                UIActionType.DevTools => CreateDevToolsViewModel(form, action),
                UIActionType.Duplicate => CreateDuplicateViewModel(form, action),
                UIActionType.CopyTo => CreateCopyToViewModel(form, action),
                UIActionType.Print => CreatePrintViewModel(form, action),
                UIActionType.ReviewForm => CreateReviewViewModel(form, action),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        private WorkflowActionViewModel CreateWorkflowAction(IForm form, IWorkflowAction action)
        {
            // The display type is worked out here, before creation, and passed as a third
            // parameter, so an unknown WorkflowActionType throws before any view model exists.
            return _context.ParameterizedViewModelFactory.CreateViewModel<WorkflowActionViewModel, IForm, IWorkflowAction, 
                FormActionDisplayType>(form, action, GetDisplayType(form, action));
        }

        private CopyToFormActionViewModel CreateCopyToViewModel(IForm form, IUIFormAction action)
        {
            return _context.ParameterizedViewModelFactory
                .CreateViewModel<CopyToFormActionViewModel, IForm, IFormAction>(form, action);
        }

        private CopyFromFormActionViewModel CreateCopyFromViewModel(IForm form, ICaseNumberAwareCopyFromFormAction action)
        {
            return _context.ParameterizedViewModelFactory
                .CreateViewModel<CopyFromFormActionViewModel, IForm, ICaseNumberAwareCopyFromFormAction>(form, action);
        }

        private MagicModeActionViewModel CreateMagicModeViewModel(IForm form, IMagicModeWorkflowAction action)
        {
            return _context.ParameterizedViewModelFactory
                .CreateViewModel<MagicModeActionViewModel, IForm, IMagicModeWorkflowAction>(form, action);
        }

        private SimpleFormActionViewModel CreateInfoViewModel(IForm form, IUIFormAction action)
        {
            return CreateSimpleFormAction(form, action, Records.ViewModels.Properties.Resources.Records_ViewFormInfo,
                CreateUiAction(form, action), FormActionDisplayType.PrimaryAndFooter);
        }

        private SimpleFormActionViewModel CreateDuplicateViewModel(IForm form, IUIFormAction action)
        {
            return CreateSimpleFormAction(form, action, Records.ViewModels.Properties.Resources.Records_FormDuplicateBtn,
                CreateUiAction(form, action), FormActionDisplayType.PrimaryAndFooter);
        }

        private FormActionMenuViewModel CreateDevToolsViewModel(IForm form, IUIFormAction action)
        {
            // The menu is made through the factory and then given its label and a fixed list of
            // five children: the developer review action followed by four read-only views, each
            // with a different ReadonlyFormConfig.
            var vm = _context.ParameterizedViewModelFactory
                .CreateViewModel<FormActionMenuViewModel, IForm, IFormAction>(form, action);

            vm.Label = Records.ViewModels.Properties.Resources.Records_DevToolsMenu;
            vm.Children =  [
                CreateDevReviewViewModel(form, action),
                CreateReadOnlyViewModel(form, action, Records.ViewModels.Properties.Resources.Records_CompletedReadOnly,
                    ReadonlyFormConfig.CompletedConfig()),
                CreateReadOnlyViewModel(form, action,  Records.ViewModels.Properties.Resources.Records_CallForServiceReadOnly,
                    ReadonlyFormConfig.CallForServiceConfig()),
                CreateReadOnlyViewModel(form, action,  Records.ViewModels.Properties.Resources.Records_ReviewReadOnly,
                    ReadonlyFormConfig.ReviewConfig()),
                CreateReadOnlyViewModel(form, action, Records.ViewModels.Properties.Resources.Records_SearchResultReadOnly,
                    ReadonlyFormConfig.SearchResultConfig())
            ];

            return vm;
        }

        private SimpleFormActionViewModel CreateDevReviewViewModel(IForm form, IUIFormAction action)
        {
            // The delegate is written inline, not taken from CreateUiAction. The action passed
            // along is the DevTools action that owns the menu.
            return CreateSimpleFormAction(form, action, Records.ViewModels.Properties.Resources.Records_DevReviewTitle,
                () => _context.NavigationService.NavigateFormDevReviewAsync(form), FormActionDisplayType.PrimaryAndFooter);
        }

        private SimpleFormActionViewModel CreateReadOnlyViewModel(IForm form, IUIFormAction action, string name, IReadonlyFormConfig config)
        {
            // Each read-only entry navigates with the same form and a false flag, and differs only
            // in its label and in the config captured by the lambda.
            return CreateSimpleFormAction(form, action, name,
                () => _context.NavigationService.NavigateFormReadOnlyAsync(form, false, config), FormActionDisplayType.PrimaryAndFooter);
        }

        private SimpleFormActionViewModel CreatePrintViewModel(IForm form, IUIFormAction action)
        {
            return CreateSimpleFormAction(form, action, Records.ViewModels.Properties.Resources.Records_Print,
                CreateUiAction(form, action), FormActionDisplayType.PrimaryAndFooter);
        }
        private IFormDetailBarActionViewModel CreateReviewViewModel(IForm form, IUIFormAction action)
        {
            // Review is the only simple action built in this class that is shown as Primary alone;
            // every other CreateSimpleFormAction call passes PrimaryAndFooter.
            return CreateSimpleFormAction(form, action, Records.ViewModels.Properties.Resources.Records_WorkflowComplete,
                CreateUiAction(form, action), FormActionDisplayType.Primary);
        }

        private SimpleFormActionViewModel CreateSimpleFormAction(IForm form, IUIFormAction action, string label, 
            Action executeAction, FormActionDisplayType displayType = FormActionDisplayType.PrimaryAndFooter)
        {
            // The factory creates the view model from the form and action only. The label, the
            // execute delegate and its display type are set on the new instance afterwards, before
            // it is returned to the caller.
            var vm = _context.ParameterizedViewModelFactory.CreateViewModel<SimpleFormActionViewModel, IForm, IFormAction>(form, action);
            vm.Label = label;
            vm.InitialiseAction(executeAction, displayType);
            return vm;
        }


        private Action CreateUiAction(IForm form, IUIFormAction action)
        {
            // Each arm returns a lambda, so the dialog or navigation happens only when the action
            // is executed, not while the view model is built. The lambdas capture form and action.
            // DevTools and CopyTo, which this class builds without calling this method, fall to
            // the last arm along with any other value, and get a delegate that does nothing.
            return action.ActionType switch
            {
                UIActionType.Info => () => _context.DialogService.OpenFormInformationDialog(form),
                UIActionType.Duplicate => () => _context.ShowDuplicateFormDialog(form),
                UIActionType.Print => () => _context.NavigatePrintPreviewViewModel(form, action),
                UIActionType.ReviewForm => () => _context.NavigationService.NavigateFormReviewAsync(form),
                _ => () => { }
            };
        }

        private IFormDetailBarActionViewModel CreateCitationCompleteWorkflowAction(IForm form, ICitationCompleteWorkflowAction citationCompleteWorkflowAction)
        {
            return _context.ParameterizedViewModelFactory.CreateViewModel<CitationCompleteWorkflowViewModel, IForm, ICitationCompleteWorkflowAction>(form, citationCompleteWorkflowAction);
        }

        private IFormDetailBarActionViewModel CreateCitationIssueWorkflowAction(IForm form, ICitationIssueWorkflowAction citationIssueWorkflowAction)
        {
            return _context.ParameterizedViewModelFactory.CreateViewModel<CitationIssueWorkflowViewModel, IForm, ICitationIssueWorkflowAction>(form, citationIssueWorkflowAction);
        }
        private IFormDetailBarActionViewModel CreateCaseReportVictimReceiptViewModel(IForm form, ICaseReportAction caseReportAction)
        {
            return _context.ParameterizedViewModelFactory.CreateViewModel<CaseReportVictimReceiptViewModel, IForm, ICaseReportAction>(form, caseReportAction);
        }

        private IFormDetailBarActionViewModel CreateCaseReportReviewViewModel(IForm form, ICaseReportAction caseReportAction)
        {
            return _context.ParameterizedViewModelFactory.CreateViewModel<CaseReportReviewViewModel, IForm, ICaseReportAction>(form, caseReportAction);
        }

        /// <summary>
        /// Complete and Exit appear in both the primary area and the footer, while Approve, Reject,
        /// Review and Cancel appear as primary only. Any other WorkflowActionType throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private FormActionDisplayType GetDisplayType(IForm form, IWorkflowAction action)
        {
            return action.ActionType switch
            {
                WorkflowActionType.Complete => FormActionDisplayType.PrimaryAndFooter,
                WorkflowActionType.Approve => FormActionDisplayType.Primary,
                WorkflowActionType.Reject => FormActionDisplayType.Primary,
                WorkflowActionType.Review => FormActionDisplayType.Primary,
                WorkflowActionType.Cancel => FormActionDisplayType.Primary,
                WorkflowActionType.Exit => FormActionDisplayType.PrimaryAndFooter,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
