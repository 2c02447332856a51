/*
 * Hosts a form in a navigation region for read-only display. On navigation it builds the form view
 * model, its action bar, one view model per section and the form-level error summary. It then
 * watches the form for revoked read permission, for deletion and, if asked to, for state changes.
 * Revoked permission or any delete status other than Active sends the user back. CloseForm
 * unsubscribes and destroys the children both when navigating away and on Destroy. Subclasses
 * change the config, the workflow and the reaction to state changes through three virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using IViewModel = Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.IViewModel;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public class FormReadOnlyViewModel : ViewModelNavigationBase, ICompositeNodeViewModel, IFormContentViewModel, IDestructible, IFormViewModel
    {
        protected readonly ILogger<FormReadOnlyViewModel> Logger;
        protected readonly IFormViewModelContext Context;
        /// <summary>
        /// Set only by Destroy; every handler checks it so that an event arriving during teardown
        /// does not start navigation.
        /// </summary>
        protected bool IsDestroying;

        private readonly ISectionViewModelFactory _sectionViewModelFactory;
        private FormViewModel? _form;
        private IBaseDataError? _errorInfo;
        private ObservableList<ISectionViewModel>? _sections;
        private FormActionsViewModel? _formActions;
        private IWorkflow? _workflow;

        public FormReadOnlyViewModel(ILogger<FormReadOnlyViewModel> logger, IFormViewModelContext context, ISectionViewModelFactory sectionViewModelFactory)
        {
            Logger = logger;
            Context = context;
            _sectionViewModelFactory = sectionViewModelFactory;
        }

        #region Properties

        public string? Name => Form?.Label;

        public ICompositeNodeViewModel? Parent => null;

        public string? ID => Form?.Id;

        public string? AutomationId => Form?.Label;

        public bool IsVisible => true;

        public bool IsVisibleForReadOnly => true;

        /// <summary>
        /// Builds a new list on each read from the sections that are also field view models; OfType
        /// throws when Sections is null, which is the case before initialization and after
        /// CloseForm.
        /// </summary>
        public IList<IBaseFieldViewModel> Fields => Sections.OfType<IBaseFieldViewModel>().ToList();

        /// <summary>
        /// Returns the live Sections list, so it is null whenever no form is open.
        /// </summary>
        public IEnumerable<IFormContentViewModel> DisplayableContent => Sections;

        public FormViewModel? Form
        {
            get => _form;
            private set => SetProperty(ref _form, value);
        }

        public FormActionsViewModel? FormActions
        {
            get => _formActions;
            private set => SetProperty(ref _formActions, value);
        }

        public IBaseDataError? ErrorInfo
        {
            get => _errorInfo;
            private set => SetProperty(ref _errorInfo, value);
        }

        public ObservableList<ISectionViewModel>? Sections
        {
            get => _sections;
            private set => SetProperty(ref _sections, value);
        }

        IRegion? IFormViewModel.Region => Region;

        #endregion

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            var form = p.Get<IForm>("form");
            var monitorFormState = p.Get<bool>("MonitorFormState");
            // A non-null override takes precedence over the config that GetConfig would choose.
            var readOnlyFormConfigOverride = p.Get<IReadonlyFormConfig?>("ReadonlyFormConfigOverride");

            // Without a form nothing is built and no events are watched.
            if (form != null)
            {
                InitializeForm(form, monitorFormState, readOnlyFormConfigOverride);
            }
        }

        public override void OnNavigatingFrom(IRegion region)
        {
            base.OnNavigatingFrom(region);
            // Leaving the region tears everything down while IsDestroying stays false.
            CloseForm();
        }

        protected void InitializeForm(IForm form, bool monitorFormState, IReadonlyFormConfig? configOverride = null)
        {
            try
            {
                // Set on the shared context before the section view models and error info are
                // created, because both receive Context.
                Context.ReadOnlyFormConfig = configOverride ?? GetConfig(form);
                _workflow = GetWorkflow(form);

                Form = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm>(form);
                Form.ActivateIfNotActive(ActivationReason.VmActivated);
                FormActions = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormActionsViewModel, IForm, IWorkflow>(form, _workflow);
                // Each section view model receives the shared context and this host as its parent.
                Sections = new ObservableList<ISectionViewModel>(form.Sections.Select(x => _sectionViewModelFactory.CreateViewModel(x, Context, this)));
                ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(Context, form.RootNode, this);

                Form.OnLoadedInView();
                Sections.SelectFirstVisibleReadOnlySection();

                Form.PermissionsChanged += FormOnPermissionsChanged;
                // Checking right after subscribing catches a revocation that happened before the
                // handler was attached; the delete-status and form-state checks below follow the
                // same pattern.
                CheckFormPermissions();

                Form.Form.DeleteStatusChanged += FormOnDeleteStatusChanged;
                ProcessFormDeleteStatus();

                // State monitoring is opt-in through the "MonitorFormState" parameter, so the
                // state handler is attached only when that flag is set.
                if (monitorFormState)
                {
                    Form.Form.FormStateChanged += FormOnFormStateChanged;
                    CheckFormStateChange();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to open form {id}", form?.Id);
                GoBackWithError(Resources.Records_FormOpenError);
            }
        }

        /// <summary>
        /// Example: a form in the CallForService category gets the call-for-service config; a form
        /// in any other category gets the completed config.
        /// </summary>
        protected virtual IReadonlyFormConfig GetConfig(IForm form)
        {
            return form.MetaData.FormCategory == Core.Configuration.Models.Agency.Forms.Header.FormCategory.CallForService
                ? ReadonlyFormConfig.CallForServiceConfig()
                : ReadonlyFormConfig.CompletedConfig();
        }

        protected virtual IWorkflow GetWorkflow(IForm form) => form.Workflow;

        private void FormOnPermissionsChanged(object? sender, EventArgs e) => CheckFormPermissions();

        private void CheckFormPermissions()
        {
            if (Form is { HasReadPermissions: false } && !IsDestroying)
            {
                Logger.LogInformation("Form {id} has had permissions revoked", Form!.Form.Id);
                GoBack();
            }
        }

        /// <summary>
        /// The delete event is marshalled onto the UI dispatcher before the status is checked and
        /// navigation happens.
        /// </summary>
        private async void FormOnDeleteStatusChanged(object? sender, EventArgs e)
            => await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);

        private void ProcessFormDeleteStatus()
        {
            if (Form?.Form != null && Form.Form.DeleteStatus != DeleteStatus.Active && !IsDestroying)
            {
                Logger.LogInformation("Form {id} has been marked for deletion", Form.Form.Id);
                GoBack();
            }
        }

        private async void FormOnFormStateChanged(object? sender, EventArgs e)
            => await Context.UiDispatchService.InvokeAsync(CheckFormStateChange);
        
        /// <summary>
        /// The form stays here while it is cancelled or complete; once its state becomes anything
        /// else, the host navigates to the form's expanded view.
        /// </summary>
        protected virtual async void CheckFormStateChange()
        {
            if (!Form!.Form.MetaData.FormState.IsCancelledOrComplete() && !IsDestroying)
            {
                Logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id, Form.Form.MetaData.FormState);
                await Context.NavigationService.NavigateFormExpandedViewAsync(_form!.Form!);
            }
        }

        /// <summary>
        /// Handlers are detached before Form.Destroy so that no callback runs against a destroyed
        /// form; removing the state handler when it was never added has no effect.
        /// </summary>
        private void CloseForm()
        {
            if (Form?.Form != null)
            {
                Form.PermissionsChanged -= FormOnPermissionsChanged;
                Form.Form.DeleteStatusChanged -= FormOnDeleteStatusChanged;
                Form.Form.FormStateChanged -= FormOnFormStateChanged;
                Form.Destroy();
            }

            // Sections, actions and error info are nulled after being destroyed, so a second
            // CloseForm call, such as navigating away and then calling Destroy, skips them.
            Sections?.ForEach(x => x.Destroy());
            Sections = null;

            FormActions?.Destroy();
            FormActions = null;

            ErrorInfo?.Destroy();
            ErrorInfo = null;
        }

        private void GoBackWithError(string errorMessage)
        {
            Context.ToastNotificationService.ShowError(errorMessage);
            GoBack();
        }

        public override void Destroy()
        {
            // Set before CloseForm so that handlers firing during teardown see it.
            IsDestroying = true;
            CloseForm();
        }
    }
}
