/*
 * Opens the form handed in by navigation and builds view models for its sections, actions,
 * MagicMode and error summary, then tears them down on leaving or destroying. OnNavigatedTo calls
 * TryOpenForm, which does nothing for the form already open, and then selects a section by the
 * optional sectionId. Permission, deletion and state checks run once at open, and again through
 * the UI dispatcher whenever the form raises the matching event; the first two navigate back with
 * a toast. The shared _isDestroying flag stops the checks once teardown starts. Section added and
 * removed messages for this form's root node are forwarded to the registered focus callbacks.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.Forms.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Infrastructure.Util.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public class FormExpandedViewModel : 
	ViewModelNavigationBase,
	IDisplayDismissibleAuthBanner,
	IEditableFormViewModel,
	ICompositeNodeViewModel,
	INodeViewModel,
	IFormContentViewModel,
	IRequestFocus,
	IFormViewModel
{
	private readonly ISectionViewModelFactory _sectionViewModelFactory;
	private readonly ILogger _logger;
	/// <summary>
	/// Callbacks from RegisterForFocusRequest, each invoked with the id of the section or node to
	/// focus; the list is cleared in Destroy.
	/// </summary>
	private readonly List<Action<string>> _focusListeners;
	private FormViewModel _form;
	private FormActionsViewModel _formActions;
	private IFormViewModelContext _context;
	private bool _isDestroying;

	public FormExpandedViewModel(
		ILogger<FormExpandedViewModel> logger,
		ISectionViewModelFactory sectionViewModelFactory,
		IFormViewModelContext context)
	{
		_logger = logger;
		_focusListeners = new List<Action<string>>();
		_sectionViewModelFactory = sectionViewModelFactory;
		_context = context;
		// Subscribed for the whole life of this view model, whichever form is open; IsFormMessage
		// filters out other forms' messages, and Destroy unsubscribes.
		_context.UiContext.Messenger.Subscribe<FormSectionAddedMessage>(OnSectionAdded);
		_context.UiContext.Messenger.Subscribe<FormSectionRemovedMessage>(OnSectionRemoved);
	}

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

	/// <summary>
	/// Gets the form view model context.
	/// </summary>
	public IFormViewModelContext Context
	{
		get => _context;
		private set => SetProperty(ref _context, value);
	}

	public string FormId => Form?.Form?.Id;

	#region IFormNavigationRoot and ICompositeNodeViewModel

	/// <summary>
	/// None while no form is open.
	/// </summary>
	public FormCategory Category => Form?.Form.MetaData.FormCategory ?? FormCategory.None;
	public string Name => Form?.Label;
	public ICompositeNodeViewModel Parent => null;
	/// <summary>
	/// A new list is built on every read, holding only the sections that also implement
	/// IBaseFieldViewModel.
	/// </summary>
	public IList<IBaseFieldViewModel> Fields => Sections.OfType<IBaseFieldViewModel>().ToList();
	public IEnumerable<IFormContentViewModel> DisplayableContent => Sections;

	#endregion

	#region INodeViewModel

	public string ID => Form?.Id;
	public string AutomationId => Form?.Label;
	public bool IsVisible => true;
	public bool IsVisibleForReadOnly => true;

	#endregion

	#region IFormContentViewModel

	private ObservableList<ISectionViewModel> _sections;
	public ObservableList<ISectionViewModel> Sections
	{
		get => _sections;
		private set => SetProperty(ref _sections, value);
	}

	#endregion

	#region IBaseFormViewModel

	public bool ShowDismissibleBanner => true;

	private IBaseDataError _errorInfo;
	public IBaseDataError ErrorInfo
	{
		get => _errorInfo;
		private set => SetProperty(ref _errorInfo, value);
	}


	private IMagicModeViewModel _magicMode;

	public IMagicModeViewModel MagicModeViewModel
	{
		get => _magicMode;
		private set => SetProperty(ref _magicMode, value);
	}

	#endregion


	#region Commands

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);
		var sectionId = p.Get<string>("sectionId");
		TryOpenForm(p.Get<IForm>("form"));
		// Runs even when the form was already open, so returning with a different sectionId still
		// changes the selection.
		FormExtensions.SelectFirstSection(Sections, sectionId);
	}

	private void TryOpenForm(IForm form)
	{
		// Reopening the same form keeps every existing view model.
		if (Equals(form, Form?.Form))
		{
			return;
		}
		// The previous form is released before the new one is activated.
		CloseForm();
		try
		{
			form.Activate();
			Form = _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm>(form);
			FormActions = _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormActionsViewModel, IForm, IWorkflow>(form, form.Workflow);
			MagicModeViewModel = _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormMagicModeViewModel, IEditableFormViewModel>(this);
			// The MagicMode view model is also placed on the shared context, and its open state is
			// forwarded to FormActions through the handler attached below.
			_context.FormMagicMode = _magicMode;
			MagicModeViewModel.IsOpenChanged += MagicModeViewModelOnIsOpenChanged;
			ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(_context, form.RootNode, this);

			// One section view model per form section, in form order, each created with this view
			// model as its parent.
			Sections = new ObservableList<ISectionViewModel>(form.Sections.Select(x => _sectionViewModelFactory.CreateViewModel(x, Context, this)));

			Form.OnLoadedInView();
			Form.PermissionsChanged += FormOnPermissionsChanged;
			// Each check runs right after its handler is attached, so a condition that already
			// holds at open, such as a form already marked for deletion, is acted on as well.
			CheckFormPermissions();
			Form.Form.DeleteStatusChanged += FormOnDeleteStatusChanged;
			ProcessFormDeleteStatus();
			Form.Form.FormStateChanged += FormOnFormStateChanged;
			CheckFormStateChange();
		}
		catch (Exception e)
		{
			// Any failure during setup logs the form id and goes back with a toast; view models
			// built before the failure remain until CloseForm runs on navigating away or in
			// Destroy.
			_logger.LogError(e, "Failed to open form {id}", form?.Id);
			GoBackWithError(Resources.Records_FormOpenError);
		}
	}

	private void MagicModeViewModelOnIsOpenChanged(object sender, EventArgs e)
	{
		// Passes the stage being fixed to FormActions each time MagicMode opens or closes.
		FormActions?.MagicModeChanged(MagicModeViewModel.FixingIssuesForStage);
	}

	private bool IsNavigationRootId(string id)
	{
		return FormExtensions.FindNavigationRootBySectionId(Sections, id) != null;
	}

	private void GoBackWithError(string errorMessage)
	{
		Context.ToastNotificationService.ShowError(errorMessage);
		GoBack();
	}

	private async void FormOnPermissionsChanged(object sender, EventArgs e)
	{
		// The check is queued on the UI dispatcher before it reads or changes view state; the
		// delete and state events follow the same pattern.
		await Context.UiDispatchService.InvokeAsync(CheckFormPermissions);
	}
	private void CheckFormPermissions()
	{
		// The property pattern fails for a null Form, so only a form known to lack read permission
		// sends the user back.
		if (Form is { HasReadPermissions: false } && !_isDestroying)
		{
			// Return to the forms view if the user loses permissions with this form open
			_logger.LogInformation("Form {id} has had permissions revoked", Form.Form.Id);
			GoBackWithError(Resources.Workspace_PermissionError);
		}
	}

	private async void FormOnDeleteStatusChanged(object sender, EventArgs e)
	{
		await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);
	}
	private void ProcessFormDeleteStatus()
	{
		// Any status other than None sends the user back.
		if (Form?.Form != null && Form.Form.DeleteStatus != DeleteStatus.None && !_isDestroying)
		{
			// Return to the forms view if the form has been marked for deletion
			_logger.LogInformation("Form {id} has been marked for deletion",  Form.Form.Id);
			GoBackWithError(Resources.Records_FormDeleted);
		}
	}


	private async void FormOnFormStateChanged(object sender, EventArgs e)
	{
		await Context.UiDispatchService.InvokeAsync(CheckFormStateChange);
	}
	private async void CheckFormStateChange()
	{
		// Comparing with true means a null Form or Form.Form never navigates; here the navigation
		// goes to the expanded view for the same form rather than back.
		if (Form?.Form?.MetaData.FormState.IsCancelledOrComplete() == true && !_isDestroying)
		{
			// Return to the forms view and go back to inbox if the form is completed
			_logger.LogInformation("Form {id} state changed to {state}",  Form.Form.Id, Form.Form.MetaData.FormState);
			await Context.NavigationService.NavigateFormExpandedViewAsync(_form.Form);
		}
	}

	private void CloseForm()
	{
		// Dispose of any persisting resources
		if (Form?.Form != null)
		{
			Form.PermissionsChanged -= FormOnPermissionsChanged;
			Form.Form.DeleteStatusChanged -= FormOnDeleteStatusChanged;
			Form.Form.FormStateChanged -= FormOnFormStateChanged;
			Form.Form.Deactivate();
			Form.Destroy();
		}
		// Form is cleared even when it had no inner form, and every later step checks for null, so
		// repeated calls do nothing extra.
		Form = null;
		Sections?.ForEach(x => x.Destroy());
		Sections = null;
		FormActions?.Destroy();
		FormActions = null;
		if (MagicModeViewModel != null)
		{
			MagicModeViewModel.IsOpenChanged -= MagicModeViewModelOnIsOpenChanged;
			MagicModeViewModel.Destroy();
			MagicModeViewModel = null;
		}

		ErrorInfo?.Destroy();
		ErrorInfo = null;
	}

	public override void OnNavigatingFrom(IRegion region)
	{
		base.OnNavigatingFrom(region);
		CloseForm();
	}

	private void OnSectionAdded(FormSectionAddedMessage message)
	{
		if (IsFormMessage(message))
		{
			_focusListeners?.ForEach(x => x.Invoke(message.SectionId));
		}
	}

	private void OnSectionRemoved(FormSectionRemovedMessage message)
	{
		// After a removal, focus goes to the removed section's parent node, unless that parent is
		// a navigation root in Sections.
		if (IsFormMessage(message) && !IsNavigationRootId(message.ParentNodeId))
		{
			_focusListeners?.ForEach(x => x.Invoke(message.ParentNodeId));
		}
	}

	private bool IsFormMessage(BaseFormMessage message)
	{
		// The messenger is shared, so a message counts only when its root node equals this form's
		// root node.
		return Equals(Form?.Form?.RootNode, message.RootNode);
	}

	/// <summary>
	/// Registers an action to be invoked when the form needs the UI to focus on a certain field
	/// </summary>
	/// <param name="action">An action that takes a field id and focuses on the associated field</param>
	public void RegisterForFocusRequest(Action<string> action)
	{
		// Registered callbacks stay until Destroy clears the list.
		_focusListeners.TryAdd(action);
	}

	public void SelectFirstEditableSection()
	{
		FormExtensions.SelectFirstVisibleEditableSection(Sections);
	}

	public override void Destroy()
	{
		base.Destroy();
		// Set before CloseForm, so that checks still queued on the dispatcher do not navigate
		// during teardown.
		_isDestroying = true;
		_focusListeners.Clear();
		_context.UiContext.Messenger.Unsubscribe<FormSectionAddedMessage>(OnSectionAdded);
		_context.UiContext.Messenger.Unsubscribe<FormSectionRemovedMessage>(OnSectionRemoved);
		CloseForm();
		// Helps free memory
		Context = null;
	}

	#endregion

	/// <summary>
	/// Exposes the navigation Region through the explicit interface member.
	/// </summary>
	IRegion IFormViewModel.Region => Region;
}
