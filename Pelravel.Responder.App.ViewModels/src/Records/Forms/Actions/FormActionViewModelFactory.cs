/*
 * Turns a form action model into the view model that shows it as a button or menu in the form's
 * detail bar. The public entry point matches the action against its interface and hands the form,
 * the action and the navigation context to a creator for that kind. Most kinds are built whole by
 * the shared parameterized view model factory. The simple UI kinds become generic buttons that get
 * a label, an optional icon, a display type and a delegate to run, and dev tools becomes a menu of
 * such buttons. Every service comes from the one UI context held by the factory.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.CaseReport;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions
{
    public class FormActionViewModelFactory : IFormActionViewModelFactory
    {
        /// <summary>
        /// Source of every service used here: the parameterized view model factory, navigation,
        /// dialogs and the duplicate and print helpers. The lambdas built below capture it and use
        /// it only when a button is pressed.
        /// </summary>
        private readonly IUiContext _context;

        public FormActionViewModelFactory(IUiContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Arms are tried from top to bottom, and the first interface the action implements decides
        /// its view model. The specific workflow, citation, case report and copy-from kinds must
        /// stay above the general IWorkflowAction and IUIFormAction arms, or those arms would catch
        /// them first. An action that matches no arm raises ArgumentException.
        /// </summary>
        public IFormDetailBarActionViewModel CreateActionViewModel(IForm form, IFormAction action, INavigationContext navigationContext) =>
            action switch
            {
                ICitationIssueWorkflowAction a => CreateCitationIssueWorkflowAction(form, a, navigationContext),
                ICitationReviewAction a => CreateCitationReviewAction(form, a, navigationContext),
                ICaptureSignatureAction a => CreateCaptureSignatureAction(form, a, navigationContext),
                ICaseReportReviewAction a => CreateCaseReportReviewViewModel(form, a, navigationContext),
                ICaseReportReceiptAction a => CreateCaseReportVictimReceiptViewModel(form, a, navigationContext),
                IReviewMagicModeWorkflowAction a => CreateMagicModeViewModel(form, a, navigationContext),
                ICaseNumberAwareCopyFromFormAction a => CreateCopyFromViewModel(form, a, navigationContext),
                ISubmitWorkflowAction a => CreateSubmitWorkflowAction(form, a, navigationContext),
                IRecallWorkflowAction a => CreateRecallWorkflowAction(form, a, navigationContext),
                IWorkflowAction a => CreateWorkflowAction(form, a, navigationContext),
                IUIFormAction a => CreateUIActionViewModel(form, a, navigationContext),
                _ => throw new ArgumentException("Unexpected form action type")
            };

        /// <summary>
        /// Plain UI actions are split by ActionType rather than by interface. ReviewForComplete and ReviewForSubmit
        /// both get the same review button, and a value with no arm throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private IFormDetailBarActionViewModel CreateUIActionViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) =>
            action.ActionType switch
            {
                UIActionType.Info => CreateInfoViewModel(form, action, navigationContext),
                UIActionType.DevTools => CreateDevToolsViewModel(form, action, navigationContext),
                UIActionType.Duplicate => CreateDuplicateViewModel(form, action, navigationContext),
                UIActionType.CopyTo => CreateCopyToViewModel(form, action, navigationContext),
                UIActionType.PrintPreview => CreatePrintViewModel(form, action, navigationContext),
                UIActionType.ReviewForComplete => CreateReviewViewModel(form, action, navigationContext),
                UIActionType.ReviewForSubmit => CreateReviewViewModel(form, action, navigationContext),
                _ => throw new ArgumentOutOfRangeException(),
            };

        /// <summary>
        /// The generic arguments name the view model and the parameter types that the factory fills
        /// from the form, action and navigation context; every factory-built creator below has the
        /// same shape.
        /// </summary>
        private WorkflowActionViewModel CreateWorkflowAction(IForm form, IWorkflowAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<WorkflowActionViewModel, IForm, IWorkflowAction, INavigationContext>(form, action, navigationContext);

        private SubmitWorkflowActionViewModel CreateSubmitWorkflowAction(IForm form, ISubmitWorkflowAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<SubmitWorkflowActionViewModel, IForm, ISubmitWorkflowAction, INavigationContext>(form, action, navigationContext);

        private RecallWorkflowActionViewModel CreateRecallWorkflowAction(IForm form, IRecallWorkflowAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<RecallWorkflowActionViewModel, IForm, IRecallWorkflowAction, INavigationContext>(form, action, navigationContext);

        /// <summary>
        /// The action is passed to the factory as IFormAction, not as IUIFormAction, so the copy-to
        /// view model is built with the base action type.
        /// </summary>
        private CopyToFormActionViewModel CreateCopyToViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<CopyToFormActionViewModel, IForm, IFormAction, INavigationContext>(form, action, navigationContext);

        private CopyFromFormActionViewModel CreateCopyFromViewModel(IForm form, ICaseNumberAwareCopyFromFormAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<CopyFromFormActionViewModel, IForm, ICaseNumberAwareCopyFromFormAction, INavigationContext>(form, action, navigationContext);

        private MagicModeActionViewModel CreateMagicModeViewModel(IForm form, IReviewMagicModeWorkflowAction action, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory
            .CreateViewModel<MagicModeActionViewModel, IForm, IReviewMagicModeWorkflowAction, INavigationContext>(form, action, navigationContext);

        /// <summary>
        /// Info shows inline and opens the form information dialog when pressed; no icon is given,
        /// so Icon stays null.
        /// </summary>
        private SimpleFormActionViewModel CreateInfoViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            Resources.Records_ViewFormInfo,
            CreateUiAction(form, action, navigationContext),
            navigationContext,
            FormActionDisplayType.Secondary);

        /// <summary>
        /// Duplicate leaves out the display type, so it takes the Secondary default, and it is the
        /// only simple button here that gets an icon.
        /// </summary>
        private SimpleFormActionViewModel CreateDuplicateViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            Resources.Records_FormDuplicateBtn,
            CreateUiAction(form, action, navigationContext),
            navigationContext,
            icon: "IconCopy");

        /// <summary>
        /// Dev tools is a menu rather than a button. The menu view model gets its label, and then
        /// all five children are built at once: a dev review entry and four read-only previews that
        /// differ only in label and ReadonlyFormConfig.
        /// </summary>
        private FormActionMenuViewModel CreateDevToolsViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext)
        {
            var viewModel = _context.ParameterizedViewModelFactory.CreateViewModel<FormActionMenuViewModel, IForm, IFormAction, INavigationContext>(form, action, navigationContext);
            viewModel.Label = Resources.Records_DevToolsMenu;
            viewModel.Children = new MenuItemViewModel[]
            {
                            CreateDevReviewViewModel(form, action, navigationContext),
                            CreateReadOnlyViewModel(form, action, Resources.Records_CompletedReadOnly, ReadonlyFormConfig.CompletedConfig(), navigationContext),
                            CreateReadOnlyViewModel(form, action, Resources.Records_CallForServiceReadOnly, ReadonlyFormConfig.CallForServiceConfig(), navigationContext),
                            CreateReadOnlyViewModel(form, action, Resources.Records_ReviewReadOnly, ReadonlyFormConfig.ReviewConfig(), navigationContext),
                            CreateReadOnlyViewModel(form, action, Resources.Records_SearchResultReadOnly, ReadonlyFormConfig.SearchResultConfig(), navigationContext)
            };

            return viewModel;
        }

        /// <summary>
        /// Navigates straight to the dev review screen instead of going through CreateUiAction,
        /// because the action here is the DevTools one and CreateUiAction would give it the
        /// do-nothing delegate. Region.Name is read when the entry is pressed, not when it is
        /// built.
        /// </summary>
        private SimpleFormActionViewModel CreateDevReviewViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            Resources.Records_DevReviewTitle,
            () => _context.NavigationService.NavigateFormDevReviewAsync(form, navigationContext.Region.Name),
            navigationContext,
            FormActionDisplayType.Secondary);

        /// <summary>
        /// Each read-only entry opens the form with its own config, and the name passed in becomes
        /// the entry's label.
        /// </summary>
        private SimpleFormActionViewModel CreateReadOnlyViewModel(IForm form, IUIFormAction action, string name, IReadonlyFormConfig config, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            name,
            () => _context.NavigationService.NavigateFormReadOnlyAsync(form, false, navigationContext.Region.Name, config),
            navigationContext,
            FormActionDisplayType.Secondary);

        /// <summary>
        /// Print shows inline and opens the print preview for this form and action.
        /// </summary>
        private SimpleFormActionViewModel CreatePrintViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            Resources.Records_Print,
            CreateUiAction(form, action, navigationContext),
            navigationContext,
            FormActionDisplayType.Secondary);

        /// <summary>
        /// Review is the only Primary button built here. Both review kinds reach it, and
        /// both open the same review screen in the current region.
        /// </summary>
        private IFormDetailBarActionViewModel CreateReviewViewModel(IForm form, IUIFormAction action, INavigationContext navigationContext) => CreateSimpleFormAction(
            form,
            action,
            Resources.Records_WorkflowReview,
            CreateUiAction(form, action, navigationContext),
            navigationContext,
            FormActionDisplayType.Primary);

        /// <summary>
        /// Shared builder for the one-button kinds. The factory creates the view model from the
        /// form, action and navigation context, then the label and icon are set, and
        /// InitialiseAction gives it the delegate to run and where to show it.
        /// </summary>
        private SimpleFormActionViewModel CreateSimpleFormAction(
            IForm form,
            IUIFormAction action,
            string label,
            Action executeAction,
            INavigationContext navigationContext,
            FormActionDisplayType displayType = FormActionDisplayType.Secondary,
            string icon = null)
        {
            var viewModel = _context.ParameterizedViewModelFactory.CreateViewModel<SimpleFormActionViewModel, IForm, IFormAction, INavigationContext>(form, action, navigationContext);
            viewModel.Label = label;
            viewModel.Icon = icon;
            viewModel.InitialiseAction(executeAction, displayType);
            return viewModel;
        }

        /// <summary>
        /// Maps the action type to the work done on press; nothing runs while the button is being
        /// built. The creators above route only Info, Duplicate, PrintPreview and the two review kinds here,
        /// and any other type gets a delegate that does nothing.
        /// </summary>
        private Action CreateUiAction(IForm form, IUIFormAction action, INavigationContext navigationContext) => action.ActionType switch
        {
            UIActionType.Info => () => _context.DialogService.OpenFormInformationDialog(form),
            UIActionType.Duplicate => () => _context.ShowDuplicateFormDialog(form),
            UIActionType.PrintPreview => () => _context.NavigatePrintPreviewViewModel(form, action),
            UIActionType.ReviewForComplete => () => _context.NavigationService.NavigateFormReviewAsync(form, navigationContext.Region.Name),
            UIActionType.ReviewForSubmit => () => _context.NavigationService.NavigateFormReviewAsync(form, navigationContext.Region.Name),
            _ => () => { }
        };

        /// <summary>
        /// Signature capture and the citation and case report creators below are built whole by the
        /// factory with their specific action interface. They return IFormDetailBarActionViewModel
        /// rather than the concrete type.
        /// </summary>
        private IFormDetailBarActionViewModel CreateCaptureSignatureAction(IForm form, ICaptureSignatureAction captureSignature, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory.
            CreateViewModel<CaptureSignatureActionViewModel, IForm, ICaptureSignatureAction, INavigationContext>(form, captureSignature, navigationContext);

        private IFormDetailBarActionViewModel CreateCitationReviewAction(IForm form, ICitationReviewAction citationReview, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory.
            CreateViewModel<CitationReviewActionViewModel, IForm, ICitationReviewAction, INavigationContext>(form, citationReview, navigationContext);

        private IFormDetailBarActionViewModel CreateCitationIssueWorkflowAction(IForm form, ICitationIssueWorkflowAction citationIssueWorkflowAction, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory.
            CreateViewModel<CitationIssueWorkflowViewModel, IForm, ICitationIssueWorkflowAction, INavigationContext>(form, citationIssueWorkflowAction, navigationContext);

        private IFormDetailBarActionViewModel CreateCaseReportVictimReceiptViewModel(IForm form, ICaseReportReceiptAction caseReportAction, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory.
            CreateViewModel<CaseReportVictimReceiptViewModel, IForm, ICaseReportReceiptAction, INavigationContext>(form, caseReportAction, navigationContext);

        private IFormDetailBarActionViewModel CreateCaseReportReviewViewModel(IForm form, ICaseReportReviewAction caseReportAction, INavigationContext navigationContext) => _context.ParameterizedViewModelFactory.
            CreateViewModel<CaseReportReviewViewModel, IForm, ICaseReportReviewAction, INavigationContext>(form, caseReportAction, navigationContext);
    }
}
