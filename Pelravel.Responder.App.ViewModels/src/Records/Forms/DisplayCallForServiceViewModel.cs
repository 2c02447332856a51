/*
 * Shows a call for service read-only as a wizard step. On navigation it reads the form id, the
 * record name, a callback and a preview flag from the parameters, then loads a temporary form
 * without waiting for it. The loaded form is initialized on the UI dispatcher, which sets the
 * title and re-evaluates whether the form can be used. Using the form hands it to the callback,
 * and closing shuts the wizard. If the load throws, the error is logged, a toast is shown and the
 * view goes back; if it returns null, a deserialize error toast is shown instead.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class DisplayCallForServiceViewModel : FormReadOnlyViewModel, IWizardItemViewModel
    {
        private readonly IFormsService _formsService;
        private readonly IIncidentRecordsService _incidentRecordsService;

        private ActionCommandBase _useFormCommand;
        private ActionCommandBase _closeCommand;
        private string _title;
        private bool _isLoading;

        private string _formId;
        private string _ccRmsName;
        /// <summary>
        /// Supplied by the caller and invoked by UseForm with the displayed form.
        /// </summary>
        private Action<IForm> _action;
        /// <summary>
        /// In preview, the label and title use the link wording, and CanUseForm restricts which
        /// forms may be used.
        /// </summary>
        private bool _isPreview;
        private bool _hasErrorDownloading;
        private object _tag;
        private ActionCommandBase _retryFormCommand;

        /// <summary>
        /// Key of the toasts that Destroy closes.
        /// </summary>
        private const string RetryKey = "RetryGetCallForService";

        public DisplayCallForServiceViewModel(
            ILogger<FormReadOnlyViewModel> logger,
            IFormViewModelContext context,
            IFormsService formsService,
            IIncidentRecordsService incidentRecordsService)
            : base(logger, context)
        {
            _formsService = formsService;
            _incidentRecordsService = incidentRecordsService;
            Title = _incidentRecordsService.IncidentRecordFormLabel;
        }

        public string Title { get => _title;
            private set => SetProperty(ref _title, value); }
        public string Subtitle { get => null; }
        public DialogType DialogType { get => DialogType.FullHeight; }
        public bool HasDetailBar => true;
        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public bool HasErrorDownloading
        {
            get => _hasErrorDownloading;
            private set => SetProperty(ref _hasErrorDownloading, value);
        }

        /// <summary>
        /// Clears the error flag, marks loading and starts the load again.
        /// </summary>
        public ICommand RetryFormCommand => _retryFormCommand ??=
            CreateCommand(UserAction.Retry, RetryLoadForm);

        /// <summary>
        /// Uses the link wording in preview and the use wording otherwise, each filled with the
        /// incident record form label.
        /// </summary>
        public string UseFormLabel => string.Format(
            _isPreview ? Resources.Records_LinkTo : Resources.Records_UseForm,
            _incidentRecordsService.IncidentRecordFormLabel);

        public ICommand CloseCommand => _closeCommand ??=
            CreateCommand(UserAction.Cancel, Close);

        /// <summary>
        /// Stays disabled until CanUseForm is true; InitializeCallForService raises its can-execute
        /// change once the form loads. The logging scope includes the form when one is loaded.
        /// </summary>
        public ICommand UseFormCommand => _useFormCommand ??=
            CreateCommand(UserAction.Confirm, UseForm, () => CanUseForm)
                .WithAdditionalScopes(s => s.Form(Form?.Form));

        public bool CanUseForm
        {
            get
            {
                var form = Form?.Form;

                if (form is not null)
                {
                    // Outside preview, any loaded form may be used. In preview, the form may be
                    // used only if its incident kind is FullTimelineForm or its workflow case number field
                    // is populated; a missing field counts as unpopulated. Example: a preview form of
                    // another kind with an empty case number gives false.
                    return !_isPreview || 
                           form.FormInfo.IncidentInfo.IncidentKind == Core.Configuration.Models.Agency.Forms.Info.Incident.IncidentKind.FullTimelineForm ||
                           (form.GetWorkflowField(WorkflowBindingItem.CaseNumber)?.IsPopulated ?? false);
                }

                return false;
            }
        }

        public object Tag => _tag;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            _tag = p.Get<object>("DialogTag");
            _formId = p.Get<string>("WizardInput");
            _ccRmsName = p.Get<string>("ccRmsName");
            _action = p.Get<Action<IForm>>("WizardAction");
            _isPreview = p.Get<bool>("IsPreview");

            // Not awaited: navigation returns at once while the load continues, and LoadFormAsync
            // handles its own errors.
            LoadFormAsync();
        }

        protected override IWorkflow GetWorkflow(IForm form) => null;

        private async Task LoadFormAsync()
        {
            try
            {
                // The load is skipped only when nothing is loading and the view model is being
                // destroyed.
                if (TrySetLoading())
                {
                    var form = await _formsService.GetTemporaryFormAsync(_ccRmsName, _formId);

                    if (form is not null)
                    {
                        // Initialization changes bound properties, so it runs on the UI
                        // dispatcher.
                        await Context.UiContext.DispatchService.InvokeAsync(() =>
                        {
                            InitializeCallForService(form);
                        });
                    }
                    else
                    {
                        Context.UiContext.ToastNotificationService.ShowError(Resources.Records_FailedFormDeserialize);
                        await Context.UiContext.DispatchService.InvokeAsync(() =>
                        {
                            InitializeCallForService(form);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, whether in fetching or in initialization, ends with a return to the
                // previous view.
                Logger.LogError(e, "Error loading from form: {formId}", _formId);

                Context.UiContext.ToastNotificationService.ShowError(Infrastructure.ViewModels.Properties.Resources.Infrastructure_NavigationError);
                GoBack();
            }
        }

        private void InitializeCallForService(IForm form)
        {
            // Cleared first, so the loading indicator hides whichever branch follows.
            IsLoading = false;

            if (form is not null)
            {
                InitializeForm(form, false, null);
                Title = _isPreview
                    ? string.Format(Resources.Records_LinkTo, Form?.Label)
                    : Form?.Label;

                // CanUseForm has no backing field, so its change is raised by hand, together with
                // the command's can-execute state.
                RaisePropertyChanged(nameof(CanUseForm));
                _useFormCommand?.RaiseCanExecuteChanged();
            }
            else
            {
                HasErrorDownloading = true;
            }
        }

        private void RetryLoadForm()
        {
            HasErrorDownloading = false;
            IsLoading = true;
            LoadFormAsync();
        }

        /// <summary>
        /// Returns true when loading was already set (as RetryLoadForm does before calling) or has
        /// just been set. It returns false only when idle and the view model is being destroyed, so
        /// no load starts during teardown.
        /// </summary>
        private bool TrySetLoading()
        {
            if (!IsLoading && !IsDestroying)
            {
                IsLoading = true;
            }

            return IsLoading;
        }

        private void Close()
        {
            Context.DialogService.CloseWizard();
        }

        private void UseForm()
        {
            // Passes the loaded form to the caller's callback. The command is enabled only while
            // CanUseForm is true, and that requires a loaded form.
            _action(Form?.Form);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Not awaited.
            Context.UiContext.ToastNotificationService.CloseAllWithKeyAsync(RetryKey);
        }
    }
}
