/*
 * Shows a recorded form read-only. It takes the form from navigation parameters and builds the
 * form view model, its actions, one view model per section, an error summary and, optionally, a
 * presence tracker. It then watches the form and navigates away when read permission is lost or
 * the form is marked for deletion. When asked, it also reacts to form state changes.
 * InitializeForm always tears down the previous form through CloseForm before building the new
 * one. Subclasses change behaviour through GetConfig, GetWorkflow and CheckFormStateChange.
 * IsDestroying stops any handler from navigating once Destroy has begun.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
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
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
  public class FormReadOnlyViewModel : ViewModelNavigationBase, ICompositeNodeViewModel, IFormViewModel
  {
    #region Protected Fields

    protected readonly ILogger<FormReadOnlyViewModel> Logger;
    protected readonly IFormViewModelContext          Context;
    /// <summary>
    /// Set only in Destroy. Every handler checks it, so events raised during teardown cause no back
    /// or forward navigation.
    /// </summary>
    protected          bool                           IsDestroying;

    #endregion Protected Fields

    #region Private Fields

    private readonly ISectionViewModelFactory         _sectionViewModelFactory;
    private          IBaseDataError                   _errorInfo;
    /// <summary>
    /// Rebuilt for each form and set to null by CloseForm.
    /// </summary>
    private          ObservableList<ISectionViewModel> _sections;
    private          ISectionViewModel                 _selectedSection;
    private          FormViewModel                     _form;
    private          FormActionsViewModel              _formActions;
    private          IWorkflow                         _workflow;
    private          PresenceInfoViewModel             _presenceInfo;

    #endregion Private Fields

    #region Public Constructors

    public FormReadOnlyViewModel(ILogger<FormReadOnlyViewModel> logger, IFormViewModelContext context)
    {
      Logger = logger;
      Context                  = context;
      _sectionViewModelFactory = context.SectionViewModelFactory;
    }

    #endregion Public Constructors

    #region Public Properties

    public PresenceInfoViewModel PresenceInfo
    {
      get => _presenceInfo;
      private set => SetProperty(ref _presenceInfo, value);
    }

    public string Name => Form?.Label;

    public ICompositeNodeViewModel Parent => null;
    public string                  ID     => Form?.Id;

    public string AutomationId  => Form?.Label;
    public bool   IsVisible     => true;
    public bool   IsVisibleForReadOnly => true;

    /// <summary>
    /// Builds a new filtered list on each read. Before a form loads or after CloseForm, Sections is
    /// null and OfType throws.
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
        // OnSelectedSectionChanged runs only when SetProperty reports a change, so assigning the
        // current section again sends no presence update.
        if (SetProperty(ref _selectedSection, value))
        {
          OnSelectedSectionChanged();
        }
      }
    }

    #endregion Public Properties

    #region Public Methods

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
      base.OnNavigatedTo(region, p);

      var form              = p.Get<IForm>("form");
      var monitorFormState  = p.Get<bool>("MonitorFormState");
      var sendPresenceInfo  = p.Get<bool>("SendPresenceInfo");
      var configOverride    = p.Get<IReadonlyFormConfig>("ReadonlyFormConfigOverride");
      
      // Without a form the view is left as it is.
      if (form != null)
      {
        InitializeForm(form, monitorFormState, sendPresenceInfo, configOverride);
      }
    }

    protected void InitializeForm(IForm form, bool monitorFormState, bool sendPresenceInfo, IReadonlyFormConfig configOverride = null)
    {
      // Navigating again with the form already shown does nothing, which keeps its subscriptions
      // and selection. On first load Form is null, so any non-null form passes this check.
      if (!Equals(form, Form?.Form))
      {
        // Old handlers and child view models are released before the new ones are created.
        CloseForm();

        try
        {
          // An override from the caller wins over the virtual GetConfig. The config is stored on
          // the shared Context before the section view models are created from that Context.
          Context.ReadOnlyFormConfig = configOverride ?? GetConfig(form);
          _workflow = GetWorkflow(form);
          Form      = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm>(form);
          Form.ActivateIfNotActive(ActivationReason.OpenedForm);
          FormActions = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormActionsViewModel, IForm, IWorkflow>(form, _workflow);
          Sections    = new ObservableList<ISectionViewModel>(form.Sections.Select(x => _sectionViewModelFactory.CreateViewModel(x, Context, this)));
          ErrorInfo   = BaseNodeDataErrorViewModel.CreateFormDataError(Context, form.RootNode, this);
          // ID reads Form.Id, so this must come after Form is assigned above.
          PresenceInfo = sendPresenceInfo ? new PresenceInfoViewModel(Context, PresenceFormElement.ForDocument(ID)) : null;

          Form.OnLoadedInView();
          Sections.SelectFirstVisibleReadOnlySection();

          // Each subscription is followed at once by a check, so a condition already true on
          // opening is handled immediately. For example, a form opened after permission was
          // revoked goes straight back.
          Form.PermissionsChanged += FormOnPermissionsChanged;
          CheckFormPermissions();

          Form.Form.DeleteStatusChanged += FormOnDeleteStatusChanged;
          ProcessFormDeleteStatus();

          // State changes are watched only when the caller passed MonitorFormState as true.
          if (monitorFormState)
          {
            Form.Form.FormStateChanged += FormOnFormStateChanged;
            CheckFormStateChange();
          }
        }
        catch (Exception e)
        {
          // Any failure while building logs the form id, shows the error toast and navigates back.
          Logger.LogError(e, "Failed to open form {id}", form?.Id);
          GoBackWithError(Resources.Records_FormOpenError);
        }
      }
    }

    protected virtual IReadonlyFormConfig GetConfig(IForm form)
    {
      // Only the CallForService view type gets the call-for-service config; every other type gets
      // the completed config.
      return form.MetaData.FormInfo.ReadOnlyViewType == Core.Configuration.Models.Agency.Forms.Info.ReadOnlyViewType.CallForService
        ? ReadonlyFormConfig.CallForServiceConfig()
        : ReadonlyFormConfig.CompletedConfig();
    }

    /// <summary>
    /// By default the form's own workflow is used; FormReviewViewModel replaces it.
    /// </summary>
    protected virtual IWorkflow GetWorkflow(IForm form) => form.Workflow;

    /// <summary>
    /// Runs synchronously on the raising thread, unlike the deletion and state handlers, which go
    /// through the UI dispatch service.
    /// </summary>
    private void FormOnPermissionsChanged(object sender, EventArgs e) => CheckFormPermissions();

    private void CheckFormPermissions()
    {
      // The property pattern also requires Form to be non-null, so an unloaded view never
      // navigates from here.
      if (Form is { HasReadPermissions: false } && !IsDestroying)
      {
        Logger.LogInformation("Form {id} has had permissions revoked", Form.Form.Id);
        GoBack();
      }
    }

    private async void FormOnDeleteStatusChanged(object sender, EventArgs e) => await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);

    private void ProcessFormDeleteStatus()
    {
      // Any DeleteStatus other than None counts as marked for deletion.
      if (Form?.Form is { DeleteStatus: not DeleteStatus.None } && !IsDestroying)
      {
        Logger.LogInformation("Form {id} has been marked for deletion", Form.Form.Id);

        GoBack();
      }
    }

    private async void FormOnFormStateChanged(object sender, EventArgs e) => await Context.UiDispatchService.InvokeAsync(CheckFormStateChange);

    /// <summary>
    /// Default rule: once the form leaves the cancelled or complete states, it is reopened in the
    /// expanded form view.
    /// </summary>
    protected virtual async void CheckFormStateChange()
    {
      if (!Form.Form.MetaData.FormState.IsCancelledOrComplete() && !IsDestroying)
      {
        Logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id, Form.Form.MetaData.FormState);

        await Context.NavigationService.NavigateFormExpandedViewAsync(_form.Form, null, true);
      }
    }

    private void OnSelectedSectionChanged()
    {
      // Presence goes out only when a form is loaded and presence was requested. The selected
      // section's own tracker is used; without a selection, the form-level tracker is used.
      if (Form?.Form is null || PresenceInfo is null)
      {
        return;
      }

      if (SelectedSection != null)
      {
        SelectedSection.PresenceInfo.SendPresenceInfo(Core.DataModel.Services.Presence.PresenceMode.Active);
      }
      else
      {
        PresenceInfo.SendPresenceInfo(Core.DataModel.Services.Presence.PresenceMode.Active);
      }
    }

    /// <summary>
    /// Called before loading a new form and from Destroy. Every step checks for null and then
    /// clears the property, so a second call finds nothing to release. The state handler is removed
    /// even when monitoring was off.
    /// </summary>
    private void CloseForm()
    {
      if (Form?.Form != null)
      {
        Form.PermissionsChanged       -= FormOnPermissionsChanged;
        Form.Form.DeleteStatusChanged -= FormOnDeleteStatusChanged;
        Form.Form.FormStateChanged    -= FormOnFormStateChanged;
        Form.Destroy();
      }

      Sections?.ForEach(x => x.Destroy());
      Sections = null;

      FormActions?.Destroy();
      FormActions = null;

      ErrorInfo?.Destroy();
      ErrorInfo = null;

      if (PresenceInfo != null)
      {
        // Presence is cleared before the tracker is destroyed.
        PresenceInfo.ClearPresenceInfo();
        PresenceInfo.Destroy();
        PresenceInfo = null;
      }
    }

    private void GoBackWithError(string errorMessage)
    {
      Context.ToastNotificationService.ShowError(errorMessage);
      GoBack();
    }

    #endregion Public Methods

    /// <summary>
    /// The flag is raised before teardown so no event raised during CloseForm triggers GoBack or
    /// navigation.
    /// </summary>
    public override void Destroy()
    {
      IsDestroying = true;
      CloseForm();
    }

    IRegion IFormViewModel.Region => Region;
  }
}
