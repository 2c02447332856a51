/*
 * Shows a records form as read-only sections and tears it down again when it has to leave.
 * Navigation supplies a form, a presence flag and an optional config override. InitializeForm
 * first closes any earlier form, then builds the form view model, the workflow actions, one
 * section per form section plus a leading workflow details section, the error summary and optional
 * presence info. It subscribes to permission and delete-status changes and checks each one
 * immediately, so a form that is already revoked or deleted navigates back at once. CloseForm
 * undoes all of this and is reused by Destroy. Subclasses choose the config and workflow through
 * GetConfig and GetWorkflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    /// <summary>
    /// Acts as the root node for its sections: Parent is null, and this instance is passed as owner
    /// to each section and to the error view model.
    /// </summary>
    public class FormReadOnlyViewModel : BaseNavigationViewModel, ICompositeNodeViewModel, IFormViewModel
    {
        protected readonly ILogger<FormReadOnlyViewModel> Logger;
        protected readonly IFormViewModelContext Context;
        /// <summary>
        /// Set only by Destroy; once true, the permission, delete-status and subclass state checks
        /// no longer call GoBack, so teardown never triggers navigation.
        /// </summary>
        protected bool IsDestroying;

        private readonly ISectionViewModelFactory _sectionViewModelFactory;

        private FormViewModel _form;
        private IWorkflow _workflow;
        private PresenceInfoViewModel _presenceInfo;
        private FormActionsViewModel _formActions;
        private IBaseDataError _errorInfo;
        /// <summary>
        /// Null until a form is initialized and again after CloseForm; Fields and
        /// DisplayableContent read it.
        /// </summary>
        private ObservableList<ISectionViewModel> _sections;
        private ISectionViewModel _selectedSection;

        public FormReadOnlyViewModel(ILogger<FormReadOnlyViewModel> logger, IFormViewModelContext context)
            : base(logger, context.UiContext)
        {
            Logger = logger;
            Context = context;
            _sectionViewModelFactory = context.SectionViewModelFactory;
        }


        #region Properties

        public PresenceInfoViewModel PresenceInfo
        {
            get => _presenceInfo;
            private set => SetProperty(ref _presenceInfo, value);
        }

        public string Name => Form?.Label;
        public ICompositeNodeViewModel Parent => null;
        public string ID => Form?.Id;
        public string AutomationId => Form?.Label;
        public bool IsVisible => true;
        public bool IsVisibleForReadOnly => true;

        /// <summary>
        /// Builds a new list on every read by keeping only sections that are also field view
        /// models; Sections must be non-null, so this is meaningful only while a form is open.
        /// </summary>
        public IList<IBaseFieldViewModel> Fields => Sections.OfType<IBaseFieldViewModel>().ToList();
        public IEnumerable<IFormContentViewModel> DisplayableContent => Sections;

        public FormViewModel Form
        {
            get => _form;
            private set => SetProperty(ref _form, value);
        }

        public FormActionsViewModel FormActions
        {
            get => _formActions;
            private set => SetProperty(ref _formActions, value);
        }

        public IBaseDataError ErrorInfo
        {
            get => _errorInfo;
            private set => SetProperty(ref _errorInfo, value);
        }

        public ObservableList<ISectionViewModel> Sections
        {
            get => _sections;
            private set => SetProperty(ref _sections, value);
        }

        public ISectionViewModel SelectedSection

        {
            get => _selectedSection;
            set
            {
                // SetProperty returns false for an equal value, so presence is sent only when the
                // selection actually changes.
                if (SetProperty(ref _selectedSection, value))
                {
                    OnSelectedSectionChanged();
                }
            }
        }

        IRegion IFormViewModel.Region => Region;

        #endregion

        #region Navigation

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Only a non-null form starts initialization; without one, whatever form was open
            // stays open.
            var form = p.Get<IForm>("form");
            var sendPresenceInfo = p.Get<bool>("SendPresenceInfo");
            var formConfigOverride = p.Get<IReadonlyFormConfig>("ReadonlyFormConfigOverride");

            if (form != null)
            {
                InitializeForm(form, sendPresenceInfo, formConfigOverride);
            }
        }

        protected void InitializeForm(IForm form, bool sendPresenceInfo, IReadonlyFormConfig configOverride = null)
        {
            // If the current form and the passed in form are the same instance, do nothing
            // As navigation is async, we could potentially rebind to the same form multiple times during navigation
            if (!Equals(form, Form?.Form))
            {
                // Releases the previous form's view models and event handlers before new ones are
                // created, so handlers are never attached to two forms at once.
                CloseForm();

                // Any failure during setup is logged and turned into an error toast plus GoBack;
                // whatever was built before the failure is released later by CloseForm or Destroy.
                try
                {
                    // The override wins when given. The config is stored on the shared context,
                    // which every section view model receives.
                    Context.ReadOnlyFormConfig = configOverride ?? GetConfig(form);
                    // Virtual so the review subclass can substitute a generated workflow; the
                    // result is passed to FormActions below.
                    _workflow = GetWorkflow(form);

                    Form = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm, INavigationContext>(form, NavigationContext);
                    Form.ActivateIfNotActive(ActivationReason.View);

                    FormActions = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormActionsViewModel, IForm, IWorkflow, INavigationContext>(form, _workflow, NavigationContext);

                    // One section view model per model section, in model order; the workflow
                    // details section is then inserted at index 0 so it always comes first.
                    Sections = new ObservableList<ISectionViewModel>(form.Sections.Select((x) => _sectionViewModelFactory.CreateViewModel(x, Context, this)));
                    Sections.Insert(0, new WorkflowDetailsSectionViewModel(Context.LoggerFactory.CreateLogger<WorkflowDetailsSectionViewModel>(), this, form, Context));

                    ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(Context, form.RootNode, this);
                    // ID reads Form.Id, so this must run after Form is assigned.
                    PresenceInfo = sendPresenceInfo ? new PresenceInfoViewModel(Context, PresenceFormElement.ForDocument(ID)) : null;

                    Form.OnLoadedInView();
                    // PresenceInfo is assigned before this, because OnSelectedSectionChanged
                    // returns without sending anything while PresenceInfo is null.
                    Sections.SelectFirstVisibleReadOnlySection();

                    // Subscribe, then check immediately, so a form that already lacks read
                    // permission leaves now instead of waiting for the next change event.
                    Form.PermissionsChanged += FormOnPermissionsChanged;
                    CheckFormPermissions();

                    // The handler goes through the UI dispatcher; the direct call below checks the
                    // initial delete status synchronously.
                    Form.Form.SyncManager.DeleteStatusChanged += FormOnDeleteStatusChanged;
                    ProcessFormDeleteStatus();
                }
                catch (Exception e)
                {
                    Logger.LogError(e, "Failed to open form {id}", form?.Id);
                    GoBackWithError(Resources.Records_FormOpenError);
                }
            }
        }

        protected virtual IReadonlyFormConfig GetConfig(IForm form)
        {
            // Forms whose read-only view type is CallForService get the call-for-service config;
            // every other view type gets the completed config.
            return form.FormInfo.ReadOnlyViewType == Core.Configuration.Models.Agency.Forms.Info.ReadOnlyViewType.CallForService
                ? ReadonlyFormConfig.CallForServiceConfig()
                : ReadonlyFormConfig.CompletedConfig();
        }

        protected virtual IWorkflow GetWorkflow(IForm form)
        {
            return form.Workflow;
        }

        #endregion

        #region Events

        private void FormOnPermissionsChanged(object sender, EventArgs e)
        {
            CheckFormPermissions();
        }

        private void CheckFormPermissions()
        {
            // The property pattern fails for a null Form, so nothing happens after CloseForm; only
            // an open form reporting no read permission navigates back.
            if (Form is { HasReadPermissions: false } && !IsDestroying)
            {
                Logger.LogInformation("Form {id} has had permissions revoked", Form.Form.Id);
                GoBack();
            }
        }

        private async void FormOnDeleteStatusChanged(object sender, EventArgs e)
        {
            // Routes the check through the UI dispatcher, so GoBack runs there whichever thread
            // raised the event.
            await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);
        }

        private void ProcessFormDeleteStatus()
        {
            // Any delete status other than None counts as deleted; the Form?.Form check covers
            // events that arrive after CloseForm has set Form to null.
            if (Form?.Form != null && Form.Form.SyncManager.DeleteStatus != DeleteStatus.Valid && !IsDestroying)
            {
                Logger.LogInformation("Form {id} has been marked for deletion", Form.Form.Id);
                GoBack();
            }
        }

        private void OnSelectedSectionChanged()
        {
            // Presence is sent only for forms opened with SendPresenceInfo. A selected section
            // with its own presence info takes priority; otherwise the form-level info is reported
            // as active.
            if (Form?.Form == null || PresenceInfo == null)
            {
                return;
            }

            if (SelectedSection?.PresenceInfo != null)
            {
                SelectedSection.PresenceInfo.SendPresenceInfo(PresenceMode.Viewing);
            }
            else
            {
                PresenceInfo.SendPresenceInfo(PresenceMode.Viewing);
            }
        }

        #endregion

        #region Helpers

        private void CloseForm()
        {
            // Children are destroyed before the form itself. Each property is nulled after its
            // Destroy, so later reads see no stale view model.
            Sections?.ForEach(x => x.Destroy());
            Sections = null;

            FormActions?.Destroy();
            FormActions = null;

            ErrorInfo?.Destroy();
            ErrorInfo = null;

            if (PresenceInfo != null)
            {
                // Clears the published presence before the presence view model is disposed.
                PresenceInfo.ClearPresenceInfo();
                PresenceInfo.Destroy();
                PresenceInfo = null;
            }

            if (Form?.Form != null)
            {
                // Handlers are removed before Form.Destroy, and Form is nulled last, so the
                // Form?.Form guards in the handlers stop any later runs.
                Form.PermissionsChanged -= FormOnPermissionsChanged;
                Form.Form.SyncManager.DeleteStatusChanged -= FormOnDeleteStatusChanged;
                Form.Destroy();
                Form = null;
            }
        }

        private void GoBackWithError(string errorMessage)
        {
            Context.ToastNotificationService.ShowError(errorMessage);
            GoBack();
        }

        #endregion

        #region IDestructible

        public override void Destroy()
        {
            // IsDestroying is set before CloseForm, so events handled during teardown cannot
            // navigate back.
            IsDestroying = true;
            CloseForm();
        }

        #endregion
    }
}
